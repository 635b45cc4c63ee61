// Stand-in for the engine's device and OS services (Unity 4 shapes): time, input, screen,
// application, log, random numbers, saved ints and resources. Input holds what the player sets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public enum KeyCode { None = 0, Escape = 27, Keypad5 = 261, F2 = 283, Menu = 319 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public class Compass
	{
		public bool enabled { get; set; }
		public Vector3 rawVector { get; set; }
	}

	public static class Input
	{
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly HashSet<int> mouseButtons = new HashSet<int>();
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static Compass compass { get; private set; }

		static Input() { Reset(); }

		internal static void Reset()
		{
			keys.Clear();
			touches.Clear();
			mouseButtons.Clear();
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
			compass = new Compass();
		}

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return mouseButtons.Contains(button); }
	}

	public enum SystemLanguage { English = 10, Japanese = 22 }

	public static class Application
	{
		internal static int frame_rate;

		public static bool quitRequested { get; private set; }
		public static int targetFrameRate { get { return frame_rate; } set { frame_rate = value; } }

		// Japanese when the LANG setting starts with "ja".
		public static SystemLanguage systemLanguage
		{
			get
			{
				// The language comes from the LANG variable, and anything but Japanese reads as
				// English, unlike Unity, which reports the operating system's language.
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				return lang.StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
			}
		}

		/// <summary>
		/// Only sets the flag that Player.Run checks before each frame, unlike Unity, which ends
		/// the application.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }

		internal static void Reset()
		{
			quitRequested = false;
			frame_rate = 0;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720, unlike Unity, which gives the window's current size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		/// <summary>
		/// This never returns max and is seeded differently on each run, unlike Unity's float
		/// Range, whose max is inclusive.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	// Ints kept as key=value lines in playerprefs.txt in the working directory, written on each set.
	public static class PlayerPrefs
	{
		const string file = "playerprefs.txt";

		static Dictionary<string, int> Load()
		{
			Dictionary<string, int> d = new Dictionary<string, int>();
			if (!File.Exists(file)) return d;
			foreach (string line in File.ReadAllLines(file))
			{
				int eq = line.LastIndexOf('=');
				int v;
				if (eq > 0 && int.TryParse(line.Substring(eq + 1), out v)) d[line.Substring(0, eq)] = v;
			}
			return d;
		}

		public static int GetInt(string key)
		{
			int v;
			return Load().TryGetValue(key, out v) ? v : 0;
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> d = Load();
			d[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in d) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(file, lines);
		}
	}

	// The prefabs are art and not part of the project: each path gives a blank prefab named after
	// its last part, outside the scene.
	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static Object Load(string path)
		{
			GameObject prefab;
			if (!prefabs.TryGetValue(path, out prefab))
			{
				prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
				prefabs[path] = prefab;
			}
			return prefab;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menu_name) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
