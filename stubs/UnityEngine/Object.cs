// Stand-in for the Unity engine (objects): plain, headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }
		public int GetInstanceID() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object other) => other == null ? destroyed : ReferenceEquals(this, other);
		public override int GetHashCode() => id;

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, null, false, default, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Copy(original, parent, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Copy(original, null, true, position, rotation);
		public static void Destroy(Object obj, float t = 0f) { if (obj) EngineLoop.ScheduleDestroy(obj, t); }

		// Deep copy of a hierarchy; references that point inside the original are pointed at the copy.
		static Object Copy(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<GameObject>();
			var root = Clone(src, map, made);
			foreach (var kv in map)
				if (kv.Key is Component a) CopyFields(a, (Component)kv.Value, map);
			foreach (var kv in map)
				if (kv.Value is Component c) c.Cloned();
			root.name = src.name + "(Clone)";
			var t = root.transform;
			t.parentT = null;
			if (place) { t.lp = pos; t.lr = rot; }
			else if (parent != null) { t.lp = src.transform.localPosition; t.lr = src.transform.localRotation; }
			else { t.lp = src.transform.position; t.lr = src.transform.rotation; }
			EngineLoop.objects.AddRange(made);
			if (parent != null) t.Attach(parent, place);
			EngineLoop.Refresh(root);
			return map[original] as Object;
		}

		static GameObject Clone(GameObject src, Dictionary<object, object> map, List<GameObject> made)
		{
			var go = new GameObject(true) { name = src.name, tag = src.tag, layer = src.layer, active = src.active };
			map[src] = go;
			made.Add(go);
			foreach (var c in src.components)
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				if (n is Transform nt) go.tr = nt;
				map[c] = n;
			}
			foreach (var ch in src.transform.children) Clone(ch.gameObject, map, made);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Copies(f)) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		// Engine state is copied whole; game fields follow the engine's rule for saved fields.
		static bool Copies(FieldInfo f)
		{
			if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return Saved(f.FieldType);
		}

		static bool Saved(Type t)
		{
			if (t.IsArray) return Saved(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Saved(t.GetGenericArguments()[0]);
			// Plain classes, even ones marked Serializable, are not copied and keep the clone's
			// constructor values, while Unity deep-copies Serializable classes; any struct is
			// copied here, though Unity keeps only Serializable structs and its own value types.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t);
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var n) ? n : o;
				case UnityEventBase e: return e.Clone();
				case Array a:
					var c = (Array)a.Clone();
					if (!a.GetType().GetElementType().IsValueType)
						for (int i = 0; i < c.Length; i++) c.SetValue(Remap(a.GetValue(i), map), i);
					return c;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) copy.Add(Remap(x, map));
					return copy;
			}
			return v;
		}
	}
}
