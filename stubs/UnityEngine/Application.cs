// Part of the stand-in for the Unity engine: Time, Screen, Application, Debug, PlayerPrefs (kept in a file) and
// Resources (reads Resources/<path>.<ext> beside the program).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time => (float)Engine.time;
		public static float deltaTime => Engine.deltaTime;
		public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = value; } }
		public static int frameCount => Engine.frameCount;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1024 by 768 here, while Unity reports the real window or
		/// screen size.
		/// </summary>
		internal static int w = 1024, h = 768;
		public static int width => w;
		public static int height => h;
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static bool isWebPlayer => false;
		// There are no scenes here: loading a level only notes it.
		public static void LoadLevelAdditive(string name) => Engine.Log.Add("load level " + name);
		/// <summary>
		/// Quit only adds a log line, while Unity closes the running player.
		/// </summary>
		public static void Quit() => Engine.Log.Add("quit");
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log.Add(message == null ? "Null" : message.ToString());
		public static void Log(object message, Object context) => Log(message);
		/// <summary>
		/// Warnings and errors go into the same log as plain messages with no mark of their level,
		/// and the context object is ignored.
		/// </summary>
		public static void LogWarning(object message) => Log(message);
		public static void LogWarning(object message, Object context) => Log(message);
		public static void LogError(object message) => Log(message);
		public static void LogError(object message, Object context) => Log(message);
		/// <summary>
		/// The draw calls do nothing here, while Unity shows these lines in the editor's Scene
		/// view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	// Values live in PlayerPrefs.txt beside the program, one "key<TAB>type<TAB>value" a line, written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string FilePath => Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[0]), v = Unescape(p[2]);
						if (p[1] == "int") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[1] == "float") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
						else values[key] = v;
					}
				return values;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t"
				+ Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}

	// .png gives a Texture2D, .wav an AudioClip, .mat a Material, .prefab a blank model (not in the scene).
	// Paths are case-insensitive, as in Unity; the same path gives the same object.
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] extensions = { ".png", ".wav", ".mat", ".prefab" };

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object cached) && cached) return cached;
			string file = Locate(path);
			if (file == null) return null;
			string name = Path.GetFileNameWithoutExtension(file);
			byte[] data = File.ReadAllBytes(file);
			Object o;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
					o = new Texture2D(data.Length >= 24 ? BigEndian(data, 16) : 0, data.Length >= 24 ? BigEndian(data, 20) : 0);
					break;
				case ".wav":
					o = new AudioClip { length = WavLength(data) };
					break;
				case ".mat":
					o = new Material(Shader.Find("Diffuse"));
					break;
				default:
					var g = new GameObject(name, false);
					g.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
					g.AddComponent<MeshRenderer>();
					o = g;
					break;
			}
			o.name = name;
			return cache[path] = o;
		}
		static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
		static float WavLength(byte[] d)
		{
			int byteRate = 0;
			for (int i = 12; i + 8 <= d.Length;)
			{
				string id = Encoding.ASCII.GetString(d, i, 4);
				int size = BitConverter.ToInt32(d, i + 4);
				if (id == "fmt " && i + 20 <= d.Length) byteRate = BitConverter.ToInt32(d, i + 16);
				if (id == "data") return byteRate > 0 ? (float)Math.Min(size, d.Length - i - 8) / byteRate : 0;
				i += 8 + size + (size & 1);
			}
			return 0;
		}
		static string Locate(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string[] parts = path.Replace('\\', '/').Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string exact = Path.Combine(dir, parts[i]);
				dir = Directory.Exists(exact) ? exact
					: Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
			}
			if (!Directory.Exists(dir)) return null;
			string last = parts[parts.Length - 1];
			foreach (string ext in extensions)
				if (File.Exists(Path.Combine(dir, last + ext))) return Path.Combine(dir, last + ext);
			return Directory.GetFiles(dir).FirstOrDefault(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant())
				&& string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase));
		}
	}
}
