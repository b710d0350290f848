/*
 * Runs the game without a real engine. Start resets EngineLoop, registers every scene builder,
 * applies command-line options and loads the first scene; Execute then handles one text command
 * per call. Commands that change input or UI state reach a single EngineLoop.Frame of 1/60 s at
 * the end, while show, prefs and find run no frame and scene runs its own. Objects are looked up
 * by name or path suffix among active scene objects, the last match winning. Execute reports
 * failures, including exceptions, as output lines and keeps going.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using GoogleMobileAds.Api;

// Plays the engine's part: builds the start scene, then runs typed commands, each followed by a frame.
public static class HostApp
{
	public const string DefaultServerUrl = "http://localhost:8095/";
	public static string ServerUrl = DefaultServerUrl;

	/// <summary>
	/// One frame per command, at 60 frames a second.
	/// </summary>
	const float Step = 1f / 60f;

	public static void Start(string[] args)
	{
		EngineLoop.Reset();
		MenuScenes.Register();
		LanderScene.Register();
		GameScenes.Register();
		Application.isEditor = false;
		ServerUrl = DefaultServerUrl;

		string scene = "Home";
		// Each known option consumes the next argument, and a missing value reads as "". An
		// unknown option consumes nothing, so in "--foo x" the x is then reported as an option
		// too.
		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : "";
			switch (args[i])
			{
				case "--scene": scene = value; i++; break;
				case "--server": ServerUrl = value; i++; break;
				// Any value other than "es" selects English.
				case "--lang": Application.systemLanguage = value == "es" ? SystemLanguage.Spanish : SystemLanguage.English; i++; break;
				case "--seed": Random.InitState(int.Parse(value)); i++; break;
				default: System.Console.WriteLine("unknown option: " + args[i]); break;
			}
		}
		LoadScene(scene, System.Console.Out);
	}

	public static bool Execute(string line, TextWriter output)
	{
		// Splits into at most three parts, keeping spaces in the last: "type Input hello world"
		// gives name "Input" and rest "hello world".
		string[] words = line.Trim().Split(' ', 3, System.StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # do nothing and keep the loop running.
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		string name = words.Length > 1 ? words[1] : "";
		string rest = words.Length > 2 ? words[2].Trim() : "";
		try
		{
			switch (words[0])
			{
				// Only quit returns false.
				case "quit": return false;
				case "show": Show(output); return true;
				case "prefs":
					foreach (var pair in PlayerPrefs.All().OrderBy(p => p.Key, System.StringComparer.Ordinal))
						output.WriteLine(pair.Key + " = " + System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
					return true;
				case "find": Locate(name, output); return true;
				case "wait": EngineLoop.Run(Number(name)); return true;
				case "scene": LoadScene(name, output); return true;
				// A failed click returns before the frame; a successful one breaks out to it.
				case "click": if (!Click(name, output)) return true; break;
				case "toggle":
					var toggle = Get<Toggle>(name, output);
					if (toggle == null) return true;
					toggle.isOn = !toggle.isOn;
					break;
				case "slide":
					var slider = Get<Slider>(name, output);
					if (slider == null) return true;
					slider.value = Number(rest);
					break;
				case "type":
					var field = Get<InputField>(name, output);
					if (field == null) return true;
					field.TypeText(rest);
					break;
				case "key":
				case "hold":
				case "release":
					// Several keys go down (or up) in the same frame.
					var keys = new List<KeyCode>();
					foreach (var word in (name + " " + rest).Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
					{
						KeyCode key;
						// Any unknown word ends the command before a single key changes.
						if (!System.Enum.TryParse(word, true, out key)) { output.WriteLine("unknown key: " + word); return true; }
						keys.Add(key);
					}
					// "key" presses, runs one frame held and releases, then gets the usual frame
					// at the end, so it takes two frames. "hold" and "release" only change the
					// keys and run one frame.
					foreach (var key in keys) Input.SetKey(key, words[0] != "release");
					if (words[0] != "key") break;
					EngineLoop.Frame(Step);
					foreach (var key in keys) Input.SetKey(key, false);
					break;
				case "pointer":
					// "pointer up" keeps the last position and only lifts the button; "pointer 100
					// 200" moves the pointer and presses it.
					if (name != "up") Input.mousePosition = new Vector3(Number(name), Number(rest), 0);
					Input.SetMouseButton(0, name != "up");
					break;
				case "tilt":
					// Only the x tilt changes; y and z keep their values.
					var tilt = Input.acceleration;
					tilt.x = Number(name);
					Input.acceleration = tilt;
					break;
				case "send":
					var target = Find(name);
					string[] call = rest.Split(' ', 2, System.StringSplitOptions.RemoveEmptyEntries);
					if (target == null || call.Length == 0) { output.WriteLine(target == null ? "no active object: " + name : "send OBJECT METHOD [ARG]"); return true; }
					if (!EngineCalls(target, call[0])) { output.WriteLine(call[0] + " is neither a context menu item nor an animation event"); return true; }
					// The optional argument is passed as a string, or null when missing.
					target.SendMessage(call[0], call.Length > 1 ? call[1] : null);
					break;
				case "closead":
					if (!MobileAds.CloseAd()) { output.WriteLine("no ad is shown"); return true; }
					break;
				default:
					output.WriteLine("unknown command: " + words[0] + " (click toggle slide type key hold release pointer tilt wait send closead scene show prefs find quit)");
					return true;
			}
			// The one frame every state-changing command shares.
			EngineLoop.Frame(Step);
		}
		catch (System.Exception e)
		{
			// E.g. "slide Volume abc" prints "error: FormatException: ..." and still returns true.
			output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		return true;
	}

	// What the engine calls by name: a [ContextMenu] item, or one of the scenes' animation events.
	static readonly string[] AnimationEvents = { "Pato.PatoyEndAnimation", "Elly.EllyEndAnimation" };

	/// <summary>
	/// True when any MonoBehaviour on the target lists "Type.method" in AnimationEvents, or has a
	/// public method of that name marked [ContextMenu]. For example, Pato.PatoyEndAnimation passes
	/// through a Pato component.
	/// </summary>
	static bool EngineCalls(GameObject target, string method)
	{
		return target.GetComponents<MonoBehaviour>().Any(c => AnimationEvents.Contains(c.GetType().Name + "." + method)
			|| c.GetType().GetMethods().Any(m => m.Name == method && m.IsDefined(typeof(ContextMenu), true)));
	}

	static float Number(string text)
	{
		// The invariant culture makes "0.5" parse the same in every locale; bad text throws, which
		// Execute reports.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static bool LoadScene(string name, TextWriter output)
	{
		if (!EngineLoop.SceneBuilders.ContainsKey(name))
		{
			// Lists the registered names so a mistyped scene can be corrected.
			output.WriteLine("unknown scene: " + name + " (" + string.Join(", ", EngineLoop.SceneBuilders.Keys) + ")");
			return false;
		}
		SceneManager.LoadScene(name);
		EngineLoop.Frame(Step);
		return true;
	}

	static string PathOf(GameObject go)
	{
		// Builds the path from the root down, e.g. "Canvas/ScoreText".
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}

	// The newest active object with that name or path ending: an overlay wins over the scene below it.
	public static GameObject Find(string name)
	{
		// The leading slash matches whole names only: "Text" does not match "/Canvas/ScoreText",
		// but "ScoreText" and "Canvas/ScoreText" do.
		return EngineLoop.SceneObjects().LastOrDefault(go => go.activeInHierarchy && ("/" + PathOf(go)).EndsWith("/" + name));
	}

	static T Get<T>(string name, TextWriter output) where T : Component
	{
		var go = Find(name);
		T item = go == null ? null : go.GetComponent<T>();
		// Tells apart a missing object from an object without that component.
		if (item == null) output.WriteLine(go == null ? "no active object: " + name : name + " has no " + typeof(T).Name);
		return item;
	}

	static bool Click(string name, TextWriter output)
	{
		var go = Find(name);
		if (go == null) { output.WriteLine("no active object: " + name); return false; }
		var button = go.GetComponent<Button>();
		var iap = go.GetComponent<IAPButton>();
		// A Button is used only when enabled and interactable; otherwise an IAPButton on the same
		// object is purchased instead.
		if (button != null && button.enabled && button.interactable) button.onClick.Invoke();
		else if (iap != null) iap.Purchase();
		else { output.WriteLine(name + (button != null ? " is not interactable" : " is not a button")); return false; }
		return true;
	}

	static void Locate(string name, TextWriter output)
	{
		// Uses the same test as Find, so the last entry is the object Find would return.
		var found = EngineLoop.SceneObjects().Where(go => go.activeInHierarchy && ("/" + PathOf(go)).EndsWith("/" + name)).ToList();
		if (found.Count == 0) { output.WriteLine(name + ": none active"); return; }
		var p = found[found.Count - 1].transform.position;
		output.WriteLine(name + ": " + found.Count + " active, last at " + Vec(p.x, p.y));
	}

	static string Vec(float x, float y)
	{
		// At most two decimals, e.g. (1.5, -2).
		return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
	}

	static float Alpha(Graphic graphic)
	{
		// Multiplies the graphic's own alpha by every CanvasGroup up to the root, e.g. 0.8 under a
		// group at 0.5 gives 0.4.
		float alpha = graphic.color.a;
		for (var t = graphic.transform; t != null; t = t.parent)
		{
			var group = t.GetComponent<CanvasGroup>();
			if (group != null) alpha *= group.alpha;
		}
		return alpha;
	}

	static void Show(TextWriter output)
	{
		var live = EngineLoop.SceneObjects().Where(go => go.activeInHierarchy).ToList();
		var audio = new List<string>();
		output.WriteLine("scenes: " + string.Join(", ", EngineLoop.LoadedScenes));
		foreach (var go in live)
		{
			var text = go.GetComponent<Text>();
			if (text != null && text.enabled)
			{
				float alpha = Alpha(text);
				// The alpha is shown only below 1, so faded or hidden text stands out.
				output.WriteLine("  " + go.name + ": " + text.text + (alpha < 1f ? string.Format(CultureInfo.InvariantCulture, "  (alpha {0:0.##})", alpha) : ""));
			}
			var slider = go.GetComponent<Slider>();
			if (slider != null) output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} = {1:0.###}", go.name, slider.value));
			var toggle = go.GetComponent<Toggle>();
			if (toggle != null) output.WriteLine("  " + go.name + " = " + (toggle.isOn ? "on" : "off"));
			var field = go.GetComponent<InputField>();
			if (field != null) output.WriteLine("  " + go.name + " = \"" + field.text + "\"");
			foreach (var source in go.GetComponents<AudioSource>())
			{
				if (!source.isPlaying || source.clip == null) continue;
				var sounds = go.GetComponent<Sounds>();
				// "music" only when the source is the musicSource of a Sounds component on the
				// same object.
				string kind = sounds != null && sounds.musicSource == source ? "music" : "sound";
				audio.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1} (volume {2:0.##})", kind, source.clip.name, source.volume));
			}
		}
		// Audio lines are collected during the walk and printed after all UI values.
		foreach (var line in audio) output.WriteLine(line);
		if (Camera.main != null) output.WriteLine("camera: " + Vec(Camera.main.transform.position.x, Camera.main.transform.position.y));
		foreach (var url in Application.OpenedURLs) output.WriteLine("url: " + url);
		if (Application.QuitRequested) output.WriteLine("quit: asked");
	}
}
