// Stand-in for the Unity engine (the player loop and scene loading): plain, headless.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
		public static List<string> LoadedScenes = new List<string>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<KeyValuePair<string, LoadSceneMode>> loads = new List<KeyValuePair<string, LoadSceneMode>>();
		static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static int building;
		const double Eps = 1e-4;

		public static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			ApplyLoads();
			ForScripts(mb => !mb.started, mb =>
			{
				mb.started = true;
				if (Msg.Send(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
			});
			// FixedUpdate and the physics step run exactly once per frame with that frame's
			// deltaTime, while Unity runs them zero or more times per frame on a fixed timestep.
			Phase("FixedUpdate");
			Physics2D.Step(Time.deltaTime);
			Phase("Update");
			RunInvokes();
			RunRoutines();
			Phase("LateUpdate");
			RunDestroys();
		}

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds * 60 - 1e-3);
			for (int i = 0; i < n; i++) Frame(1f / 60);
		}

		public static void Reset()
		{
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			objects.Clear(); invokes.Clear(); routines.Clear(); doomed.Clear(); loads.Clear(); LoadedScenes.Clear();
			building = 0;
			PlayerPrefs.DeleteAll(); Input.Clear(); Time.Clear(); LayerMask.Clear(); Camera.all.Clear(); Physics2D.Clear();
			Application.OpenedURLs.Clear();
			Application.QuitRequested = false;
			Application.systemLanguage = SystemLanguage.English;
			Screen.width = 1080; Screen.height = 1920; Screen.dpi = 320f;
		}

		public static GameObject MakePrefab(GameObject go)
		{
			go.transform.Attach(null, true);
			go.prefab = true;
			Refresh(go);
			return go;
		}

		public static IEnumerable<GameObject> SceneObjects() => objects.FindAll(o => o.InScene);

		static void Phase(string method) => ForScripts(mb => mb.started, mb => Msg.Send(mb, method));

		static void ForScripts(Predicate<MonoBehaviour> when, Action<MonoBehaviour> act)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				var go = objects[i];
				if (!go.InScene || !go.activeInHierarchy) continue;
				for (int j = 0; j < go.components.Count; j++)
					if (go.components[j] is MonoBehaviour mb && mb.live && !mb.destroyed && go.activeInHierarchy && when(mb)) act(mb);
			}
		}

		// Awake when first active, OnEnable/OnDisable as enabled-and-active changes.
		internal static void Refresh(GameObject go)
		{
			if (building > 0 || go.destroyed) return;
			bool act = go.activeInHierarchy && go.InScene;
			foreach (var c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (act && !mb.awoken)
				{
					mb.awoken = true;
					Msg.Send(mb, "Awake");
				}
				bool want = mb.awoken && mb.on && !mb.destroyed && go.activeInHierarchy && go.InScene;
				if (want != mb.live)
				{
					mb.live = want;
					Msg.Send(mb, want ? "OnEnable" : "OnDisable");
				}
			}
			foreach (var ch in go.tr.children.ToArray()) Refresh(ch.go);
		}

		static void ApplyLoads()
		{
			while (loads.Count > 0)
			{
				var load = loads[0];
				loads.RemoveAt(0);
				if (!SceneBuilders.TryGetValue(load.Key, out var build))
				{
					Debug.LogError("Scene '" + load.Key + "' couldn't be loaded because it has not been added to the build settings.");
					continue;
				}
				if (load.Value == LoadSceneMode.Single)
				{
					foreach (var go in objects.ToArray())
						if (go.InScene && go.tr.parentT == null) Kill(go);
					LoadedScenes.Clear();
				}
				building++;
				try { build(); }
				catch (Exception e) { Msg.Report(e); }
				finally { building--; }
				LoadedScenes.Add(load.Key);
				foreach (var go in objects.ToArray()) if (go.tr.parentT == null) Refresh(go);
				objects.RemoveAll(o => o.destroyed);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			if (Msg.Find(owner.GetType(), method) == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			invokes.Add(new Invocation { owner = owner, method = method, time = Time.t + time, rate = rate });
		}

		static void RunInvokes()
		{
			for (int guard = 0; guard < 100000; guard++)
			{
				Invocation next = null;
				foreach (var i in invokes)
					if (i.time <= Time.t + Eps && (next == null || i.time < next.time)) next = i;
				if (next == null) return;
				if (next.rate > 0 && !next.owner.destroyed) next.time += next.rate;
				else invokes.Remove(next);
				if (!next.owner.destroyed) Msg.Send(next.owner, next.method);
			}
		}

		static void RunRoutines()
		{
			foreach (var c in routines.ToArray())
			{
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.frame != Time.frameCount && Ready(c)) Step(c);
			}
			routines.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.t >= c.until - Eps;
				case Coroutine other: return other.done;
				case AsyncOperation op: op.Wait(); return op.isDone;
			}
			return true;
		}

		internal static void Step(Coroutine c)
		{
			c.frame = Time.frameCount;
			while (c.stack.Count > 0)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Msg.Report(e); break; }
				if (!more) { c.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				if (y is WaitForSeconds w) c.until = Time.t + w.seconds;
				return;
			}
			c.done = true;
		}

		internal static void ScheduleDestroy(Object obj, float delay) => doomed.Add(new KeyValuePair<Object, double>(obj, Time.t + delay));

		static void RunDestroys()
		{
			var due = doomed.FindAll(d => d.Value <= Time.t + Eps);
			doomed.RemoveAll(d => d.Value <= Time.t + Eps);
			foreach (var d in due) DestroyNow(d.Key);
			objects.RemoveAll(o => o.destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) Kill(go);
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component.");
			else if (obj is Component c) { c.go.components.Remove(c); Retire(c); }
			else obj.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			if (go.destroyed) return;
			foreach (var ch in go.tr.children.ToArray()) Kill(ch.go);
			foreach (var c in go.components.ToArray()) Retire(c);
			go.destroyed = true;
			go.tr.parentT?.children.Remove(go.tr);
		}

		static void Retire(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.live) { mb.live = false; Msg.Send(mb, "OnDisable"); }
				if (mb.awoken) Msg.Send(mb, "OnDestroy");
			}
			c.destroyed = true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		// Pending until the next frame starts.
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => EngineLoop.loads.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
	}
}
