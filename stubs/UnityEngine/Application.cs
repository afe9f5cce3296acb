// Stand-in for Unity's Application, Time, Input (fed by the host), Screen, Debug (prints), PlayerPrefs (in memory, kept in
// the host's --prefs file), Resources (what the host registers) and LayerMask (the project's layer table).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// [none]
	/// </summary>
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, BlackBerryPlayer }

	public static class Application
	{
		// The game ships on Android phones.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get; internal set; } = "";
		// True once a load is asked for, until it is done at the end of the frame.
		public static bool isLoadingLevel { get { return Engine.IsLoading; } }
		public static bool runInBackground { get; set; }
		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
		/// <summary>
		/// OpenURL only logs the address in this stub, where Unity opens it in the device's
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Quit only logs here and the frame loop keeps running, where a Unity player closes.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	public static class Time
	{
		static float frameDelta;
		static float levelLoadTime;
		public static float time { get; private set; }
		public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : frameDelta; } }
		/// <summary>
		/// smoothDeltaTime here is the raw scaled frame delta of the last frame, not the value
		/// Unity smooths over several frames.
		/// </summary>
		public static float smoothDeltaTime { get { return frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float real)
		{
			frameCount++;
			realtimeSinceStartup += real;
			frameDelta = real * timeScale;
			time += frameDelta;
		}
		internal static void LevelLoaded() { levelLoadTime = time; }
		internal static void Reset()
		{
			time = frameDelta = levelLoadTime = realtimeSinceStartup = 0;
			frameCount = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { None, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Equals, Minus, Escape, Space, Return }

	public static class Input
	{
		static readonly List<Touch> current = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return current.Count; } }
		public static Touch GetTouch(int i) { return current[i]; }
		public static Vector3 mousePosition { get { return current.Count > 0 ? (Vector3)current[0].position : Vector3.zero; } }
		public static bool GetMouseButtonDown(int b) { return b == 0 && current.Count > 0 && current[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && current.Count > 0 && current[0].phase == TouchPhase.Ended; }
		public static bool GetKey(KeyCode k) { return keysDown.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		/// <summary>
		/// GetAxis gives 0 for every axis name in this stub, where Unity reads the axis set up in
		/// the input manager.
		/// </summary>
		public static float GetAxis(string axis) { return 0; }

		// The host's hand: fingers go down, stay, and lift; a key is pressed for one frame.
		public static void TouchDown(params Vector2[] fingers)
		{
			current.Clear();
			foreach (Vector2 f in fingers) current.Add(new Touch { position = f, phase = TouchPhase.Began });
		}
		public static void TouchUp()
		{
			if (current.Count == 0) return;
			Touch t = current[0];
			t.phase = TouchPhase.Ended;
			current[0] = t;
		}
		public static void PressKey(KeyCode k) { keysDown.Add(k); }

		internal static void EndFrame()
		{
			keysDown.Clear();
			if (current.Count == 0) return;
			Touch t = current[0];
			if (t.phase == TouchPhase.Ended) current.Clear();
			else { t.phase = TouchPhase.Stationary; current[0] = t; }
		}
		internal static void Reset() { current.Clear(); keysDown.Clear(); }
	}

	public static class Screen
	{
		// A phone held in landscape.
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		// The host prints; tests may listen.
		public static event Action<LogType, string> logged;
		static void Write(LogType type, string text)
		{
			if (logged != null) logged(type, text);
			else Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
		}
		public static void Log(object message) { Write(LogType.Log, message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write(LogType.Warning, "" + message); }
		public static void LogError(object message) { Write(LogType.Error, "" + message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
	}

	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		// The host's --prefs file; null keeps them in memory only.
		public static string file;

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : def; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float def) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : def; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string def) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : def; }
		public static void SetInt(string key, int v) { values[key] = v; }
		public static void SetFloat(string key, float v) { values[key] = v; }
		public static void SetString(string key, string v) { values[key] = v; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }

		public static IEnumerable<KeyValuePair<string, object>> All() { return values; }

		public static void Save()
		{
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in values)
				lines.Add((kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t"
					+ Convert.ToString(kv.Value, CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\n", "\\n"));
			File.WriteAllLines(file, lines);
		}

		public static void Load(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split(new[] { '\t' }, 3);
				if (p.Length < 3) continue;
				string s = p[2].Replace("\\n", "\n").Replace("\\\\", "\\");
				values[p[1]] = p[0] == "i" ? int.Parse(s, CultureInfo.InvariantCulture)
					: p[0] == "f" ? (object)float.Parse(s, CultureInfo.InvariantCulture) : s;
			}
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Func<Object>> makers = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> made = new Dictionary<string, Object>();
		static readonly List<string> order = new List<string>();

		// The host registers each asset under its Resources path; it is built as an asset on first load.
		public static void Register(string path, Func<Object> make) { if (!makers.ContainsKey(path)) order.Add(path); makers[path] = make; made.Remove(path); }

		public static Object Load(string path)
		{
			Object o;
			if (made.TryGetValue(path, out o)) return o;
			Func<Object> make;
			if (!makers.TryGetValue(path, out make)) return null;
			o = Engine.BuildAsset(make);
			if (o != null && o.name == null) o.name = path.Substring(path.LastIndexOf('/') + 1);
			made[path] = o;
			return o;
		}
		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}
		// A folder's assets in the order the host registered them.
		public static Object[] LoadAll(string folder)
		{
			List<string> paths = new List<string>();
			string prefix = folder.TrimEnd('/') + "/";
			foreach (string p in order) if (p.StartsWith(prefix, StringComparison.Ordinal)) paths.Add(p);
			return paths.ConvertAll(Load).ToArray();
		}
		public static Object[] LoadAll(string folder, Type type)
		{
			return Array.FindAll(LoadAll(folder), o => o != null && type.IsInstanceOfType(o));
		}
		public static void Clear() { makers.Clear(); made.Clear(); order.Clear(); }
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; }

		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

		// The project's layer table (its tag manager settings): the host names the user layers.
		public static void Define(int layer, string name) { names[layer] = name; }
		public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
		public static string LayerToName(int layer) { return names[layer] ?? ""; }
	}
}
