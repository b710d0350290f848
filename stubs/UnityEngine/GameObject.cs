// Stand-in for the Unity engine (game objects and components): plain, headless.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool active = true, prefab;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform { go = this };
			components.Add(tr);
			EngineLoop.objects.Add(this);
		}

		internal GameObject(bool bare) { }

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
		internal bool InScene => !destroyed && !tr.root.go.prefab;

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			EngineLoop.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			if (type == typeof(RectTransform)) return MakeRect();
			foreach (var req in type.GetCustomAttributes<RequireComponent>(true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			c.OnAdded();
			EngineLoop.Refresh(this);
			return c;
		}

		// The RectTransform takes the Transform's place, parent and children.
		RectTransform MakeRect()
		{
			if (tr is RectTransform r) return r;
			var n = new RectTransform { go = this, lp = tr.lp, lr = tr.lr, ls = tr.ls, parentT = tr.parentT, children = tr.children };
			foreach (var ch in n.children) ch.parentT = n;
			if (n.parentT != null) n.parentT.children[n.parentT.children.IndexOf(tr)] = n;
			components[components.IndexOf(tr)] = n;
			tr.destroyed = true;
			tr = n;
			return n;
		}

		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool inactive)
		{
			if (!inactive && !activeInHierarchy) return;
			foreach (var c in components) if (c is T t) list.Add(t);
			foreach (var ch in tr.children) ch.go.Collect(list, inactive);
		}

		// To every script on an active object that has the method, enabled or not.
		public void SendMessage(string methodName, object value = null)
		{
			bool found = false;
			if (!destroyed && activeInHierarchy)
				foreach (var c in components.ToArray())
					if (c is MonoBehaviour mb && Msg.Find(mb.GetType(), methodName) != null)
					{
						found = true;
						Msg.Send(mb, methodName, value);
					}
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// By name, or by a "Parent/Child" path (a leading '/' means from a root), among active objects.
		public static GameObject Find(string path)
		{
			var parts = path.Split('/');
			return EngineLoop.objects.Find(go => go.InScene && go.activeInHierarchy && Matches(go.tr, parts));
		}

		static bool Matches(Transform t, string[] parts)
		{
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (parts[i] == "" && i == 0) return t == null;
				if (t == null || t.go.name != parts[i]) return false;
				t = t.parentT;
			}
			return true;
		}

		/// <summary>
		/// A tag that is not defined gives null here, or an empty array below, while Unity throws
		/// for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => EngineLoop.objects.Find(go => go.tag == tag && go.InScene && go.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.objects.FindAll(go => go.tag == tag && go.InScene && go.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.tr;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);

		internal virtual void OnAdded() { }
		internal virtual void Cloned() { }
	}

	public class Behaviour : Component
	{
		internal bool on = true;

		public bool enabled
		{
			get => on;
			set { if (on == value) return; on = value; if (go != null) EngineLoop.Refresh(go); }
		}
	}
}
