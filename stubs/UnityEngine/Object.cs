// Stand-in for the Unity engine (UnityEngine): objects, the scene hierarchy, components and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
#pragma warning disable 660, 661 // == follows Unity (a destroyed object equals null); Equals stays by reference
	public class Object
	{
		static int lastId;
		readonly int id = Interlocked.Increment(ref lastId);
		internal string objectName = "";
		internal bool destroyed, dying;

		// A component's name is its object's.
		public string name {
			get { return this is Component c ? c.gameObject.objectName : objectName; }
			set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
		}

		public int GetInstanceID () => id;

		public static bool operator == (Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : (object)a == b;
		}
		public static bool operator != (Object a, Object b) => !(a == b);

		// Destroyed at once (Unity waits for the end of the frame).
		public static void Destroy (Object obj)
		{
			if (obj == null || obj.dying) return;
			if (obj is GameObject go) Hierarchy.Destroy(Hierarchy.Subtree(go));
			else if (obj is Component c && !(c is Transform)) Hierarchy.Destroy(c);
			else obj.destroyed = true;
		}

		// There are no scene loads here, so there is nothing to survive.
		public static void DontDestroyOnLoad (Object target) {}

		public static T FindObjectOfType<T> () where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T> () where T : Object => Hierarchy.Objects(false).OfType<T>().ToArray();
		public static Object[] FindObjectsOfType (Type type) => Hierarchy.Objects(false).Where(type.IsInstanceOfType).ToArray();

		public static T Instantiate<T> (T original, Transform parent) where T : Object => (T)Hierarchy.Clone(original, parent);
	}
#pragma warning restore 660, 661

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;

		public Transform transform { get; }

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Hierarchy.all.Add(this);
			Hierarchy.roots.Add(transform);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			if (active == value) return;
			active = value;
			Hierarchy.Refresh(this);
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent (Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(required.type) == null) AddComponent(required.type);
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Hierarchy.Refresh(c);
			return c;
		}

		public T GetComponent<T> () => components.OfType<T>().FirstOrDefault();
		public Component GetComponent (Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponentsInChildren<T> () => Hierarchy.Subtree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		public T GetComponentInChildren<T> () => GetComponentsInChildren<T>().FirstOrDefault();

		public static GameObject Find (string name) => Hierarchy.Walk().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		// Unity's default SendMessageOptions.RequireReceiver: an error when no component has the method.
		public void SendMessage (string methodName, object value = null)
		{
			bool received = false;
			if (activeInHierarchy) {
				foreach (Component c in components.ToArray()) {
					received |= value != null
						? Hierarchy.Call(c, methodName, value) || Hierarchy.Call(c, methodName)
						: Hierarchy.Call(c, methodName) || Hierarchy.Call(c, methodName, new object[] { null });
				}
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		// The lifecycle so far: Awake called, Start called, OnEnable called since the last deactivation.
		internal bool awoken, started, enabledCalled;

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T> () => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T> () => gameObject.GetComponentsInChildren<T>();
		public T GetComponentInChildren<T> () => gameObject.GetComponentInChildren<T>();
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform () {}

		public Transform parent => parentT;

		public void SetParent (Transform parent) => SetParent(parent, true);

		// There are no positions here, so worldPositionStays changes nothing.
		public void SetParent (Transform parent, bool worldPositionStays)
		{
			if ((object)parentT == parent) return;
			Hierarchy.Detach(this);
			parentT = parent;
			(parent == null ? Hierarchy.roots : parent.children).Add(this);
			Hierarchy.Refresh(gameObject);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get => m_Enabled;
			set { if (m_Enabled != value) { m_Enabled = value; Hierarchy.Refresh(this); } }
		}
		internal bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the routine up to its first yield now, as Unity does.
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
			var co = new Coroutine(this, routine);
			co.Step();
			if (!co.done) Hierarchy.coroutines.Add(co);
			return co;
		}
	}

	public sealed class Coroutine
	{
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		float resumeAt;
		internal bool done;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		// One frame's step; a routine stops when its object is destroyed or deactivated, as in Unity.
		internal void Step ()
		{
			if (owner != null && owner.gameObject.activeInHierarchy) {
				if (Time.time < resumeAt) return;
				try {
					if (routine.MoveNext()) {
						resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
						return;
					}
				} catch (Exception e) {
					Hierarchy.LogException(e);
				}
			}
			done = true;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	// The scene: its objects, the message calls of the lifecycle, and cloning.
	internal static class Hierarchy
	{
		internal static readonly List<GameObject> all = new List<GameObject>(); // creation order
		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool loaded; // set by Player.Run: until then a scene is being loaded, and no Awake runs
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// Roots in creation order, each depth-first.
		internal static IEnumerable<GameObject> Walk () => roots.ToArray().SelectMany(r => Subtree(r.gameObject));
		internal static IEnumerable<GameObject> Subtree (GameObject go) => new[] { go }.Concat(go.transform.children.ToArray().SelectMany(c => Subtree(c.gameObject)));
		internal static IEnumerable<Object> Objects (bool inactiveToo) =>
			all.ToArray().Where(g => inactiveToo || g.activeInHierarchy).SelectMany(g => new Object[] { g }.Concat(g.components.ToArray()));

		// The most derived declaration of a message method, of any visibility.
		static MethodInfo Method (Type type, string name, int parameters)
		{
			lock (methods) {
				if (methods.TryGetValue((type, name, parameters), out MethodInfo m)) return m;
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && !x.ContainsGenericParameters && x.GetParameters().Length == parameters);
				}
				return methods[(type, name, parameters)] = m;
			}
		}

		// Calls a message on a MonoBehaviour if it has it; an exception is logged. False when it has none.
		internal static bool Call (Component c, string name, params object[] args)
		{
			MethodInfo m = c is MonoBehaviour ? Method(c.GetType(), name, args.Length) : null;
			if (m != null) Guard(() => m.Invoke(c, args));
			return m != null;
		}

		// Runs engine-called code: an exception is logged, as Unity does, and the frame goes on.
		internal static void Guard (Action action)
		{
			try {
				action();
			} catch (Exception e) {
				LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
		}
		internal static void LogException (Exception e) => Debug.LogError(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);

		// Brings a component's Awake and OnEnable up to date with whether it is active and enabled.
		internal static void Refresh (Component c)
		{
			if (!loaded || c.destroyed) return;
			bool active = c.gameObject.activeInHierarchy;
			if (active && !c.awoken) {
				c.awoken = true;
				Call(c, "Awake");
				if (c.destroyed) return;
				active = c.gameObject.activeInHierarchy;
			}
			bool on = active && (!(c is Behaviour b) || b.enabled);
			if (on && !c.enabledCalled) {
				c.enabledCalled = true;
				Call(c, "OnEnable");
			} else if (!on) {
				c.enabledCalled = false;
			}
		}

		internal static void Refresh (GameObject go)
		{
			foreach (GameObject g in Subtree(go).ToArray()) {
				foreach (Component c in g.components.ToArray()) Refresh(c);
			}
		}

		internal static void Detach (Transform t) => (t.parentT == null ? roots : t.parentT.children).Remove(t);

		// Every OnDestroy runs before any of these objects counts as destroyed, so that each still finds the
		// others (the player's quit destroys the whole scene in one go).
		internal static void Destroy (IEnumerable<GameObject> objects)
		{
			GameObject[] gone = objects.ToArray();
			Component[] parts = gone.SelectMany(g => g.components).ToArray();
			foreach (Object o in gone.Concat<Object>(parts)) o.dying = true;
			foreach (Component c in parts) {
				if (c.awoken) Call(c, "OnDestroy"); // only for those that were awake, as in Unity
			}
			foreach (Object o in gone.Concat<Object>(parts)) o.destroyed = true;
			foreach (GameObject g in gone) {
				all.Remove(g);
				Detach(g.transform);
			}
		}

		internal static void Destroy (Component c)
		{
			c.dying = true;
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		// Instantiate: copies the hierarchy and the serialized fields (public or [SerializeField]), as Unity does;
		// references into the original hierarchy point at the copies, events start empty; arrays and lists are not copied.
		internal static Object Clone (Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.active = false;
			copy.transform.SetParent(parent);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, typeof(Component), map, 0);
			}
			copy.name = source.name + "(Clone)";
			copy.active = source.active;
			Refresh(copy);
			return map[original];
		}

		static GameObject CopyTree (GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { active = source.active };
			map[source] = copy;
			foreach (Component c in source.components) {
				Component cc = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) {
					cc.gameObject = copy;
					copy.components.Add(cc);
				}
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) {
				Transform t = CopyTree(child.gameObject, map).transform;
				roots.Remove(t);
				t.parentT = copy.transform;
				copy.transform.children.Add(t);
			}
			return copy;
		}

		static void CopyFields (object source, object target, Type stop, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = source.GetType(); t != stop && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (Serializable(f.FieldType)) f.SetValue(target, Copy(f.GetValue(source), map, depth));
				}
			}
		}

		static bool Serializable (Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.IUnityEvent).IsAssignableFrom(t)
				|| (t.IsSerializable && !t.IsArray && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);
		}

		static object Copy (object value, Dictionary<Object, Object> map, int depth)
		{
			switch (value) {
				case null:
				case string _:
				case ValueType _:
					return value;
				case Object o:
					return map.TryGetValue(o, out Object copy) ? copy : o;
				case Events.IUnityEvent _:
					return Activator.CreateInstance(value.GetType());
			}
			if (depth >= 10) return null; // Unity's limit for nested serialized classes
			object instance = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, instance, typeof(object), map, depth + 1);
			return instance;
		}
	}
}
