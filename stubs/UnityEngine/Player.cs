// Stand-in for the Unity engine (UnityEngine): the player, which runs the frames and carries out commands read
// from standard input, with the frame's time, input, immediate-mode GUI and log.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Player
	{
		static readonly Queue<string> lines = new Queue<string>();
		static readonly Queue<Action> nextFrames = new Queue<Action>(); // the rest of a multi-frame command
		static bool inputEnded;
		static float waitUntil;
		internal static string guiClick;
		internal static List<string> guiDrawn = new List<string>(), guiLast = new List<string>();

		class Refused : Exception { public Refused (string message) : base(message) {} }

		public static void Run (TextReader input)
		{
			MainThread.main = Thread.CurrentThread;
			new Thread(() => {
				for (string line; (line = input.ReadLine()) != null; ) lock (lines) lines.Enqueue(line);
				lock (lines) inputEnded = true;
			}) { IsBackground = true }.Start();

			// The scene's objects are all there now: Awake and OnEnable, object by object.
			Hierarchy.loaded = true;
			EachComponent(false, c => Hierarchy.Refresh(c));

			Stopwatch clock = Stopwatch.StartNew();
			while (true) {
				float now = (float)clock.Elapsed.TotalSeconds;
				Time.deltaTime = now - Time.time;
				Time.time = now;
				Input.Clear();
				if (!Command()) break;
				MainThread.RunQueued();
				EachComponent(true, c => { if (!c.started) { c.started = true; Hierarchy.Call(c, "Start"); } });
				EachComponent(true, c => { if (c.started) Hierarchy.Call(c, "Update"); });
				foreach (Coroutine co in Hierarchy.coroutines.ToArray()) {
					co.Step();
					if (co.done) Hierarchy.coroutines.Remove(co);
				}
				guiDrawn = new List<string>();
				EachComponent(true, c => { if (c.started) Hierarchy.Call(c, "OnGUI"); });
				guiLast = guiDrawn;
				guiClick = null;
				int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
				double rest = now + 1.0 / rate - clock.Elapsed.TotalSeconds;
				if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
			}
			Hierarchy.Destroy(Hierarchy.Walk());
		}

		// Components in creation order; running: only those awake, enabled and on active objects.
		static void EachComponent (bool running, Action<Component> action)
		{
			foreach (GameObject g in Hierarchy.all.ToArray()) {
				foreach (Component c in g.components.ToArray()) {
					if (!running || (c.enabledCalled && !c.destroyed && g.activeInHierarchy)) action(c);
				}
			}
		}

		// Carries out one queued command unless one is still running; false to quit.
		static bool Command ()
		{
			if (nextFrames.Count > 0) {
				nextFrames.Dequeue()();
				return true;
			}
			if (Time.time < waitUntil) return true;
			string line;
			lock (lines) {
				if (lines.Count == 0) return !inputEnded;
				line = lines.Dequeue().Trim();
			}
			try {
				return Execute(line);
			} catch (Refused e) {
				Debug.Write(Console.Error, "player: " + e.Message + " (" + line + ")");
			} catch (Exception e) {
				Hierarchy.LogException(e);
			}
			return true;
		}

		static bool Execute (string line)
		{
			string[] words = line.Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1] : "";
			string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (words[0]) {
				case "":
					break;
				case "tap":
					Widget<Button>(Args(args, 1, "tap NAME")[0]).onClick.Invoke();
					break;
				case "toggle":
					Toggle toggle = Widget<Toggle>(Args(args, 1, "toggle NAME")[0]);
					toggle.isOn = !toggle.isOn;
					break;
				case "select":
					Widget<Dropdown>(Args(args, 2, "select NAME INDEX")[0]).value = Number<int>(args[1]);
					break;
				case "type":
					string[] nameText = rest.Split(new[] { ' ' }, 2);
					Widget<InputField>(nameText[0]).text = nameText.Length > 1 ? nameText[1] : "";
					break;
				case "key":
					Input.Press(Key(Args(args, 2, "key HOLD PRESS")[0]), Key(args[1]));
					break;
				case "swipe":
					float dx = Number<float>(Args(args, 1, "swipe DX")[0]);
					Input.touch = new Touch { phase = TouchPhase.Began, position = new Vector2(500, 500) };
					nextFrames.Enqueue(() => Input.touch = new Touch { phase = TouchPhase.Moved, position = new Vector2(500 + dx, 500) });
					nextFrames.Enqueue(() => Input.touch = new Touch { phase = TouchPhase.Ended, position = new Vector2(500 + dx, 500) });
					break;
				case "gui":
					if (!guiLast.Contains(rest)) throw new Refused("no GUI button " + rest);
					guiClick = rest;
					break;
				case "send":
					string[] send = rest.Split(new[] { ' ' }, 3);
					if (send.Length < 2) throw new Refused("usage: send OBJECT METHOD [ARG]");
					GameObject target = GameObject.Find(send[0]);
					if (target == null) throw new Refused("no active object " + send[0]);
					if (send.Length > 2) target.SendMessage(send[1], send[2]);
					else target.SendMessage(send[1]);
					break;
				case "pause":
				case "resume":
					EachComponent(false, c => {
						if (c.awoken && c.gameObject.activeInHierarchy) Hierarchy.Call(c, "OnApplicationPause", words[0] == "pause");
					});
					break;
				case "wait":
					waitUntil = Time.time + Number<float>(Args(args, 1, "wait SECONDS")[0]);
					break;
				case "show":
					Show();
					break;
				case "quit":
					return false;
				default:
					throw new Refused("unknown command");
			}
			return true;
		}

		static string[] Args (string[] args, int count, string usage)
		{
			if (args.Length != count) throw new Refused("usage: " + usage);
			return args;
		}

		static T Number<T> (string text)
		{
			try {
				return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
			} catch (Exception e) when (e is FormatException || e is OverflowException) {
				throw new Refused("not a number: " + text);
			}
		}

		static KeyCode Key (string name)
		{
			if (Enum.TryParse(name, true, out KeyCode key) && Enum.IsDefined(typeof(KeyCode), key)) return key;
			throw new Refused("no key " + name);
		}

		// The widget on the active object NAME, if a user could reach and use it.
		static T Widget<T> (string name) where T : Selectable
		{
			GameObject go = GameObject.Find(name);
			T widget = go == null ? null : go.GetComponent<T>();
			if (widget == null || !widget.enabled) throw new Refused("no active " + typeof(T).Name + " " + name);
			if (!Visible(go) || !Groups(go).All(g => g.blocksRaycasts)) throw new Refused(name + " is not on a visible panel");
			if (!Interactable(widget)) throw new Refused(name + " is not interactable");
			return widget;
		}

		// The enabled CanvasGroups on the object and its ancestors.
		static IEnumerable<CanvasGroup> Groups (GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parentT) {
				foreach (CanvasGroup g in t.gameObject.components.OfType<CanvasGroup>()) {
					if (g.enabled) yield return g;
				}
			}
		}

		static bool Visible (GameObject go) => Groups(go).All(g => g.alpha != 0);

		// As Selectable.IsInteractable: a CanvasGroup above that is not interactable disables it too.
		static bool Interactable (Selectable s) => s.interactable && Groups(s.gameObject).All(g => g.interactable);

		static void Show ()
		{
			var text = new StringBuilder("--- show\n");
			GameObject[] shown = Hierarchy.Walk().Where(g => g.activeInHierarchy && Visible(g)).ToArray();
			foreach (GameObject g in shown) {
				if (g.components.OfType<CanvasGroup>().Any(cg => cg.enabled)) text.Append("panel " + g.name + "\n");
			}
			foreach (GameObject g in shown) {
				foreach (Component c in g.components) {
					string name = " " + g.name + ": ";
					if (c is Behaviour b && !b.enabled) continue;
					else if (c is Text t) text.Append("text" + name + t.text + "\n");
					else if (c is Button button) text.Append("button" + name + (Interactable(button) ? "interactable" : "disabled") + "\n");
					else if (c is Toggle toggle) text.Append("toggle" + name + (toggle.isOn ? "on" : "off") + "\n");
					else if (c is Dropdown d) text.Append("dropdown" + name + d.value + " " + (d.captionText == null ? "" : d.captionText.text) + "\n");
					else if (c is InputField f) text.Append("input" + name + f.text + "\n");
				}
			}
			foreach (string label in guiLast) text.Append("gui " + label + "\n");
			Debug.Write(Console.Out, text + "--- end");
		}
	}

	// The main thread's queue, which other stand-ins use to bring work from their threads into the frame.
	internal static class MainThread
	{
		internal static Thread main = Thread.CurrentThread;
		static readonly List<Action> queue = new List<Action>();

		internal static bool IsCurrent => Thread.CurrentThread == main;

		// Runs at the start of the next frame.
		internal static void Post (Action action) { lock (queue) queue.Add(action); }

		internal static void RunQueued ()
		{
			Action[] actions;
			lock (queue) {
				actions = queue.ToArray();
				queue.Clear();
			}
			foreach (Action action in actions) Hierarchy.Guard(action);
		}
	}

	public static class Time
	{
		/// <summary>
		/// Time here is unscaled wall-clock seconds from the stopwatch in Run, taken once per
		/// frame; Unity's Time.time also follows Time.timeScale, which this stub does not have.
		/// </summary>
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static KeyCode pressed;
		internal static Touch? touch;

		/// <summary>
		/// Input.Clear runs at the start of every frame, so a key from the player's key command
		/// reads as held and pressed for that one frame only, whereas Unity's GetKey stays true for
		/// as long as a key is down.
		/// </summary>
		public static bool GetKey (KeyCode key) => key != KeyCode.None && held.Contains(key);
		public static bool GetKeyDown (KeyCode key) => key != KeyCode.None && key == pressed;
		/// <summary>
		/// Unity reports every finger; here there is at most one touch, which the swipe command
		/// sets for three frames in a row: Began, then Moved, then Ended.
		/// </summary>
		public static int touchCount => touch.HasValue ? 1 : 0;

		public static Touch GetTouch (int index)
		{
			if (index != 0 || !touch.HasValue) throw new ArgumentException("Index out of bounds.");
			return touch.Value;
		}

		internal static void Press (KeyCode hold, KeyCode press)
		{
			held.Add(hold);
			held.Add(press);
			pressed = press;
		}

		internal static void Clear ()
		{
			held.Clear();
			pressed = KeyCode.None;
			touch = null;
		}
	}

	public struct Touch
	{
		public TouchPhase phase { get; internal set; }
		public Vector2 position { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Ended }

	public enum KeyCode { None = 0, L = 108, LeftControl = 306 }

	public static class GUILayout
	{
		// True once, in the OnGUI pass after the player's `gui LABEL`.
		public static bool Button (string text)
		{
			// Unlike Unity, nothing is drawn; the label is only recorded, so that show can list it
			// and a gui command can name it.
			Player.guiDrawn.Add(text);
			if (text != Player.guiClick) return false;
			Player.guiClick = null;
			return true;
		}
	}

	public static class Debug
	{
		static readonly object gate = new object();

		public static void Log (object message) => Write(Console.Out, message);
		public static void LogError (object message) => Write(Console.Error, message);

		// Whole lines, flushed at once, so that a reader of a pipe sees them as they come.
		internal static void Write (TextWriter writer, object message)
		{
			lock (gate) {
				// Unlike Unity's log, Log goes to standard output and LogError to standard error,
				// with no stack trace attached.
				writer.WriteLine(message ?? "Null");
				writer.Flush();
			}
		}
	}
}
