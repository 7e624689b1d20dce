// Stand-in for the Unity engine's platform side: application, time, randomness, logging, input (the
// device side is set by the host), saved preferences, screen, audio levels and system information.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine {
	public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, Android = 11 }
	public enum ThreadPriority { Low = 0, Normal = 2, High = 4 }
	public enum KeyCode { None = 0, Menu = 319, Joystick1Button0 = 350, Joystick4Button19 = 429 }

	public static class Application {
		internal static bool quitCancelled;
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static bool isPlaying = true;
		public static string loadedLevelName = "";

		public static void LoadLevel(string name) {
			// Only the name is recorded; unlike Unity, no scene is loaded and the current objects
			// stay.
			loadedLevelName = name;
		}

		// The program ends unless a script cancels the quit from its OnApplicationQuit.
		public static void Quit() {
			quitCancelled = false;
			EngineLoop.SendToAll("OnApplicationQuit");
			EngineLoop.hasQuit = !quitCancelled;
		}

		public static void CancelQuit() {
			quitCancelled = true;
		}
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceUniqueIdentifier {
			get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
		}
	}

	public static class Screen {
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; private set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
	}

	public static class Profiler {
		public static int GetRuntimeMemorySize(Object o) {
			Texture2D tex = o as Texture2D;
			// Any object other than a texture counts as 0 bytes here, while Unity reports its real
			// memory use.
			return tex == null ? 0 : tex.width * tex.height * 4;
		}
	}

	public static class Resources {
		public static void UnloadUnusedAssets() {
			GC.Collect();
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Random {
		static System.Random rng = new System.Random();

		public static int seed {
			set { rng = new System.Random(value); }
		}

		/// <summary>
		/// NextDouble never reaches 1, so value and the float Range never return their upper end,
		/// which Unity's versions can.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble(); } }

		public static int Range(int min, int max) {
			return max <= min ? min : rng.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}
	}

	public static class Debug {
		public static readonly List<string> messages = new List<string>();

		internal static void Write(string kind, object message) {
			messages.Add(kind + message);
			Console.WriteLine(kind + message);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { Graphics.Record("Debug.DrawRay", start, dir, color); }
	}

	public static class Input {
		static Dictionary<KeyCode, int> downSince = new Dictionary<KeyCode, int>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static string[] joystickNames = new string[0];

		public static bool GetKey(KeyCode key) { return downSince.ContainsKey(key); }
		public static bool GetKeyDown(KeyCode key) { return downSince.ContainsKey(key) && downSince[key] == Time.frameCount; }
		public static float GetAxis(string axisName) { return axes.ContainsKey(axisName) ? axes[axisName] : 0; }
		public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }

		// The device side, set by the host between frames: a key pressed now is down from the next frame.
		public static void SetKey(KeyCode key, bool down) {
			if(!down) {
				downSince.Remove(key);
			}
			else if(!downSince.ContainsKey(key)) {
				downSince[key] = Time.frameCount + 1;
			}
		}

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetJoystickNames(params string[] names) { joystickNames = names; }

		internal static void Reset() {
			downSince.Clear();
			axes.Clear();
			joystickNames = new string[0];
		}
	}

	// Saved to a file beside the program, so a later run reads back what was saved.
	public static class PlayerPrefs {
		static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values {
			get {
				if(values == null) {
					values = new Dictionary<string, string>();
					foreach(string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0]) {
						string[] parts = line.Split('\t');
						values[parts[0]] = parts[1];
					}
				}
				return values;
			}
		}

		static string Get(string key, string type) {
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith(type) ? v.Substring(1) : null;
		}

		public static int GetInt(string key, int defaultValue) {
			string v = Get(key, "i");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue) {
			string v = Get(key, "f");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetInt(string key, int value) { Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture); }

		/// <summary>
		/// Prefs reach the file only through this call; Unity also writes them when the application
		/// quits.
		/// </summary>
		public static void Save() {
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, string> pair in Values) {
				lines.Add(pair.Key + "\t" + pair.Value);
			}
			File.WriteAllLines(path, lines);
		}
	}
}
