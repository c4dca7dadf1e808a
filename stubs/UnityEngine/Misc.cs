// Stand-in for the Unity engine (UnityEngine): the application, saved preferences, resources, attributes and
// small value types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Application
	{
		// The folder of the running program, which holds Resources/ and StreamingAssets/.
		public static string dataPath => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');

		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("STANDIN_DATA_DIR");
				// Unity uses a fixed per-platform folder; here it is STANDIN_DATA_DIR, or .standin
				// in the working directory when that is unset or empty, and it is created on every
				// read.
				dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? ".standin" : dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static SystemLanguage systemLanguage {
			get {
				string name = Environment.GetEnvironmentVariable("STANDIN_LANGUAGE");
				if (string.IsNullOrEmpty(name)) return SystemLanguage.English;
				string known = Enum.GetNames(typeof(SystemLanguage)).FirstOrDefault(n => string.Equals(n, name.Trim(), StringComparison.OrdinalIgnoreCase));
				return known == null ? SystemLanguage.Unknown : (SystemLanguage)Enum.Parse(typeof(SystemLanguage), known);
			}
		}

		// Unity's default, -1: the player then runs 60 frames a second.
		public static int targetFrameRate { get; set; } = -1;

		public static string version {
			get {
				Version v = Assembly.GetEntryAssembly()?.GetName().Version;
				// Unity gives the version from the player settings; here it is the entry
				// assembly's Major.Minor.Build, or 1.0.0 when there is none.
				return v == null ? "1.0.0" : v.Major + "." + v.Minor + "." + v.Build;
			}
		}
	}

	public enum SystemLanguage { English = 10, French = 14, German = 15, Unknown = 42 }

	// Kept in PlayerPrefs.txt in persistentDataPath, a line per key: type, key and value, tab-separated and escaped.
	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, object> prefs;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, object> Prefs {
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath)) {
					foreach (string line in File.ReadAllLines(FilePath)) {
						string[] part = line.Split('\t');
						if (part.Length != 3) continue;
						string value = Unescape(part[2]);
						prefs[Unescape(part[1])] = part[0] == "int" ? (object)int.Parse(value, CultureInfo.InvariantCulture) : value;
					}
				}
				return prefs;
			}
		}

		public static string GetString (string key) => GetString(key, "");
		public static string GetString (string key, string defaultValue) => Get(key) is string s ? s : defaultValue;
		public static void SetString (string key, string value) => Set(key, value ?? "");
		public static void SetInt (string key, int value) => Set(key, value);
		public static bool HasKey (string key) => Get(key) != null;

		static object Get (string key)
		{
			lock (gate) return Prefs.TryGetValue(key, out object value) ? value : null;
		}

		static void Set (string key, object value)
		{
			lock (gate) {
				// Unlike Unity, which keeps changes in memory until Save or quit, each Set
				// rewrites the whole file at once.
				Prefs[key] = value;
				File.WriteAllLines(FilePath, prefs.Select(p => (p.Value is int ? "int" : "string") + "\t" + Escape(p.Key) + "\t"
					+ Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
			}
		}

		static string Escape (string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape (string s) => Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);
	}

	public static class Resources
	{
		// Every file under <dataPath>/Resources/<path>, subfolders too, sorted by path, as TextAssets.
		public static T[] LoadAll<T> (string path) where T : Object
		{
			string dir = Path.Combine(Application.dataPath, "Resources", path);
			// Only TextAssets read from disk load here; unlike Unity, any other type gives an
			// empty array.
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => (T)(Object)new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllText(f))).ToArray();
		}

		// Inactive objects too.
		public static T[] FindObjectsOfTypeAll<T> () where T : Object => Hierarchy.Objects(true).OfType<T>().ToArray();
	}

	public class TextAsset : Object
	{
		internal TextAsset (string name, string text) { this.name = name; this.text = text; }

		public string text { get; }
	}

	public class Sprite : Object {}

	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs(f);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color (Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent (Type requiredComponent) => type = requiredComponent;
	}

	// Names an editor menu entry; nothing here uses it.
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu (string itemName) {}
	}
}

namespace UnityEngine.SceneManagement
{
	// The code only names this namespace in `using`; there are no scene loads here.
	public static class SceneManager {}
}
