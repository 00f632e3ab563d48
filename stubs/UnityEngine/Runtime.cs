// Stand-in for the Unity engine: Debug, Time, Application, PlayerPrefs, Screen, Input, Resources and settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public static class Debug
	{
		/// <summary>Where log lines go (set by the player); standard error when unset.</summary>
		public static Action<string> Sink;

		static void Write(string kind, object message)
		{
			string line = kind + (message == null ? "Null" : message.ToString());
			if (Sink != null) Sink(line); else Console.Error.WriteLine(line);
		}

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;

		internal static void Advance(float step)
		{
			deltaTime = step;
			time += step;
		}
	}

	public static class Application
	{
		public static string persistentDataPath { get; private set; } = Path.GetFullPath("player-data");
		public static string dataPath { get; private set; } = Path.GetFullPath("player-data/app/Data");
		public static string streamingAssetsPath { get; private set; } = Path.GetFullPath("player-data/app/Data/Raw");
		/// <summary>
		/// Fixed to iPhone here. Unity reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
		public static bool Quitting { get; private set; }
		/// <summary>
		/// Fixed here. Unity returns the app's own bundle version.
		/// </summary>
		public static string version { get { return "1.0"; } }
		/// <summary>Always reachable: with no server there, the requests fail instead.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Player setting: the folders the app reads and writes.</summary>
		public static void SetPaths(string persistent, string data, string streaming)
		{
			persistentDataPath = persistent;
			dataPath = data;
			streamingAssetsPath = streaming;
			Directory.CreateDirectory(persistent);
		}

		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneNames[index]); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			// The returned operation is already done here. Unity loads over later frames and
			// starts with isDone false.
			Engine.RequestLoad(name);
			return new AsyncOperation { isDone = true };
		}

		public static void OpenURL(string url)
		{
			// Only logs here. Unity opens the link in the system browser.
			Debug.Log("[engine] OpenURL " + url);
		}

		public static void Quit()
		{
			// Only sets Quitting and logs. A Unity player shuts down.
			Quitting = true;
			Debug.Log("[engine] Application.Quit");
		}
	}

	/// <summary>Kept in prefs.txt of the data folder, one key a line: key, type, value, tab-separated.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, KeyValuePair<char, string>> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		static Dictionary<string, KeyValuePair<char, string>> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length == 3) values[Unescape(p[0])] = new KeyValuePair<char, string>(p[1][0], Unescape(p[2]));
					}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		static void Set(string key, char type, string value)
		{
			Values[key] = new KeyValuePair<char, string>(type, value);
			// Each change rewrites the whole file here. Unity writes on Save or on quit.
			Save();
		}

		static string Get(string key, char type)
		{
			KeyValuePair<char, string> v;
			return Values.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + kv.Value.Key + "\t" + Escape(kv.Value.Value)));
		}

		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
	}

	/// <summary>Input: the player's commands raise UI events, not input state, so no button is down, no axis moves
	/// and no finger touches.</summary>
	public static class Input
	{
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class Resources
	{
		/// <summary>Art under Resources is not in this repository: a blank placeholder object named after the path.</summary>
		public static Object Load(string path)
		{
			GameObject go;
			if (!Placeholders.TryGetValue(path, out go) || go == null)
			{
				go = new GameObject(Path.GetFileName(path));
				go.asset = true;
				go.keepOnLoad = true;
				if (PrefabComponents != null) PrefabComponents(path, go);
				Placeholders[path] = go;
			}
			return go;
		}

		static readonly Dictionary<string, GameObject> Placeholders = new Dictionary<string, GameObject>();

		/// <summary>Set by the player: adds to a placeholder prefab the components the scripts use.</summary>
		public static Action<string, GameObject> PrefabComponents;

		/// <summary>
		/// Placeholders are always GameObjects, so asking for any other type, such as a texture,
		/// gives null here. Unity loads the asset of that type.
		/// </summary>
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		/// <summary>
		/// Unloads nothing and returns an operation that is already finished.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Handheld
	{
		public static void PlayFullScreenMovie(string path) { Debug.Log("[engine] PlayFullScreenMovie " + path); }
	}
}
