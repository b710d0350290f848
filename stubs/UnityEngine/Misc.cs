// Stand-in for the Unity engine (time, input, prefs, screen, application, log, resources, attributes): plain, headless.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double t;
		public static float time => (float)t;
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			// The step is used whole; Unity caps a frame's deltaTime at Time.maximumDeltaTime, a
			// third of a second by default.
			deltaTime = dt * timeScale;
			t += deltaTime;
			frameCount++;
		}

		internal static void Clear()
		{
			t = deltaTime = frameCount = 0;
			timeScale = 1f;
		}
	}

	// Set by the host. Presses and releases made since the last frame show as down/up for one frame.
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 acceleration { get; set; }
		public static Vector3 mousePosition { get; set; }

		public static void SetKey(KeyCode key, bool isHeld)
		{
			if (isHeld && held.Add(key)) pressed.Add(key);
			else if (!isHeld && held.Remove(key)) released.Add(key);
		}

		public static void SetMouseButton(int button, bool isHeld) => SetKey(KeyCode.Mouse0 + button, isHeld);
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);

		// Only the "Horizontal" axis, from the arrow keys.
		public static float GetAxis(string axisName) =>
			axisName == "Horizontal" ? Held(KeyCode.RightArrow) - Held(KeyCode.LeftArrow) : 0f;

		/// <summary>
		/// Held gives only 1 or 0, so GetAxis jumps straight between -1, 0 and 1 and gives 0 for
		/// any other axis name; Unity smooths the value over frames and throws for an axis that is
		/// not set up.
		/// </summary>
		static float Held(KeyCode key) => held.Contains(key) ? 1f : 0f;

		internal static void BeginFrame()
		{
			down = pressed;
			up = released;
			pressed = new HashSet<KeyCode>();
			released = new HashSet<KeyCode>();
		}

		internal static void Clear()
		{
			held.Clear(); pressed.Clear(); released.Clear(); down.Clear(); up.Clear();
			acceleration = mousePosition = Vector3.zero;
		}
	}

	// In memory only.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
		public static Dictionary<string, object> All() => new Dictionary<string, object>(values);
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here with fixed starting values; in Unity width and height are read-only and
		/// come from the display.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 320f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage
	{
		Basque = 2, Catalan = 5, Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22,
		Portuguese = 28, Russian = 30, Spanish = 34, Unknown = 42
	}

	// OpenURL and Quit are recorded for the host.
	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get; set; }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		public static List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested;

		public static void OpenURL(string url) => OpenedURLs.Add(url);
		public static void Quit() => QuitRequested = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
		public static void LogError(object message) => Console.Error.WriteLine(message ?? "Null");
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) => this.text = text;
		public override string ToString() => text;
	}

	// Reads Resources/<path>.<any extension> from beside the program; null if missing.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			var dir = Path.GetDirectoryName(full);
			// Only TextAsset loads here, and any other type gives null; Unity also loads prefabs,
			// textures and other asset types.
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return null;
			var files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			var file = Array.Find(files, f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full));
			return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(full) } as T;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323, Mouse1, Mouse2
	}

	public abstract class PropertyAttribute : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class SerializeField : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) => m_Type1 = requiredComponent2;
	}
}
