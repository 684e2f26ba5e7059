// Stand-in for Unity (not Unity's code): time, input, GUI buttons, screen, application, logging, prefs, resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeValue, unscaledTimeValue, fixedTimeValue;
		internal static bool inFixedStep;
		static float delta;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		internal static int frameCount;
		public static float time { get { return (float)(inFixedStep ? fixedTimeValue : timeValue); } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }
		public static float unscaledTime { get { return (float)unscaledTimeValue; } }
		// Simulated: the host's frames are the clock, so runs repeat exactly.
		public static float realtimeSinceStartup { get { return (float)unscaledTimeValue; } }

		internal static void Advance(float frame)
		{
			frameCount++;
			delta = frame * timeScale;
			timeValue += delta;
			unscaledTimeValue += frame;
		}
		internal static void Reset() { timeValue = unscaledTimeValue = fixedTimeValue = 0; delta = 0; timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; inFixedStep = false; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		static Queue<KeyValuePair<Vector3, bool>> mouseEvents = new Queue<KeyValuePair<Vector3, bool>>();
		static bool mouseDown, mouseUp;
		public static Vector3 mousePosition { get; private set; }

		// Not Unity: the host's input. A key is down for the next frame only; each mouse event takes one frame.
		public static void SimulateKey(KeyCode k) { pendingKeys.Add(k); }
		public static void SimulateMouse(Vector3 screenPos, bool down) { mouseEvents.Enqueue(new KeyValuePair<Vector3, bool>(screenPos, down)); }

		public static bool GetKeyDown(KeyCode k) { return keys.Contains(k); }
		/// <summary>
		/// True only in the frame after SimulateKey, the same as GetKeyDown, whereas Unity's GetKey
		/// stays true every frame the key is held.
		/// </summary>
		public static bool GetKey(KeyCode k) { return keys.Contains(k); }
		/// <summary>
		/// Only button 0 is tracked, so any other button gives false, where Unity reports that
		/// button's state.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		internal static void BeginFrame()
		{
			var k = keys; keys = pendingKeys; pendingKeys = k;
			if (mouseEvents.Count == 0) return;
			var e = mouseEvents.Dequeue();
			mousePosition = e.Key;
			mouseDown = e.Value; mouseUp = !e.Value;
		}
		internal static void EndFrame() { keys.Clear(); mouseDown = mouseUp = false; }
		internal static void Reset() { pendingKeys.Clear(); keys.Clear(); mouseEvents.Clear(); mouseDown = mouseUp = false; mousePosition = Vector3.zero; }
	}

	public static class GUI
	{
		static HashSet<string> pending = new HashSet<string>();
		internal static HashSet<string> clicks = new HashSet<string>();
		// Not Unity: the next OnGUI pass, GUI.Button with this label returns true (once).
		public static void SimulateClick(string label) { pending.Add(label); }
		// Not Unity: the labels of the buttons drawn in the last frame.
		public static readonly List<string> drawnLabels = new List<string>();
		public static bool Button(Rect position, string text) { drawnLabels.Add(text); return clicks.Remove(text); }
		internal static void BeginFrame() { clicks = pending; pending = new HashSet<string>(); drawnLabels.Clear(); }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } } // chosen
		public static int height { get { return 720; } }
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer, whatever the host runs on, while Unity reports the actual platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		// The scene loads at the start of the next frame, as in Unity.
		public static void LoadLevel(int index) { Engine.pendingLoad = index; }
		public static void Quit() { PlayerPrefs.Save(); Environment.Exit(0); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine(message); }
		public static void LogException(Exception e) { Console.Error.WriteLine(e); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	// Kept in the file named by ELETD_PREFS (default eletd.prefs in the current directory), written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> data;
		static string FilePath { get { return Environment.GetEnvironmentVariable("ELETD_PREFS") is string p && p != "" ? p : "eletd.prefs"; } }
		static Dictionary<string, string[]> Data
		{
			get
			{
				if (data == null)
					data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
				return data;
			}
		}
		internal static void Reload() { data = null; }
		static string Get(string key, string type) { return Data.TryGetValue(key, out var v) && v[0] == type ? v[1] : null; }
		static void Set(string key, string type, string value) { Data[key] = new[] { type, value }; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key, "f"); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i", value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value); }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void Save() { if (data != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(data)); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> registry = new Dictionary<string, Object>();
		// Not Unity: the host registers what Resources.Load returns for a path.
		public static void Register(string path, Object asset) { registry[path] = asset; }
		public static Object Load(string path, Type type) { return registry.TryGetValue(path, out var o) && type.IsInstanceOfType(o) ? o : null; }
	}
}
