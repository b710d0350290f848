// Stand-in for the Unity engine (transforms): plain, headless.
// A child's world position is its parent's plus its local one; rotation and scale do not move children.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get => parentT; set => SetParent(value); }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 position { get => parentT == null ? lp : parentT.position + lp; set => lp = parentT == null ? value : value - parentT.position; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Quaternion rotation { get => parentT == null ? lr : parentT.rotation * lr; set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
		public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Attach(p, worldPositionStays);
			EngineLoop.Refresh(go);
		}

		internal void Attach(Transform p, bool keepWorld)
		{
			for (var t = p; t != null; t = t.parentT) if (t == this) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (!keepWorld) return;
			position = wp;
			rotation = wr;
			var s = p == null ? Vector3.one : p.lossyScale;
			ls = new Vector3(s.x != 0 ? ws.x / s.x : ls.x, s.y != 0 ? ws.y / s.y : ls.y, s.z != 0 ? ws.z / s.z : ls.z);
		}

		// Among children, inactive ones too; "a/b" goes down a path.
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
				if ((t = t.children.Find(c => c.go.name == part)) == null) return null;
			return t;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? rotation * translation : translation;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Here anchoredPosition is just the local x and y; anchors, pivot and parent size are
		/// ignored, unlike Unity.
		/// </summary>
		public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
	}
}
