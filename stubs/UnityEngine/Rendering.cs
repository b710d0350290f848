// Stand-in for the Unity engine (sprites, renderers, cameras, animators, particles): plain, headless.
// Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	// A blank placeholder with a size in world units.
	public sealed class Sprite : Object
	{
		public Bounds bounds { get; }
		public Sprite(string name, float width, float height) { this.name = name; bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0)); }
	}

	public class Material : Object
	{
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color = Color.white;

		public Material(Material source)
		{
			if (source == null) return;
			name = source.name;
			color = source.color;
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
		public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out var o) ? o : Vector2.zero;
	}

	public class Renderer : Component
	{
		Material shared, own;
		public bool enabled = true;
		public int sortingOrder;

		public Material sharedMaterial { get => own ?? shared; set { shared = value; own = null; } }

		// Reading it gives this renderer its own copy.
		public Material material { get => own ?? (own = new Material(shared)); set => own = value; }

		/// <summary>
		/// Base renderers report a zero-size box at the object's position; Unity measures what is
		/// drawn.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		internal override void Cloned() { if (own != null) own = new Material(own); }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		// The sprite's size times the absolute scale, around the object's position.
		public override Bounds bounds
		{
			// Rotation and the sprite's pivot are ignored here, unlike Unity, whose sprite bounds
			// follow both.
			get
			{
				var s = transform.lossyScale;
				var z = sprite == null ? Vector3.zero : sprite.bounds.size;
				return new Bounds(transform.position, new Vector3(z.x * Mathf.Abs(s.x), z.y * Mathf.Abs(s.y), 0));
			}
		}
	}

	// Orthographic only, from its position, orthographicSize and the screen's aspect.
	public class Camera : Behaviour
	{
		internal static List<Camera> all = new List<Camera>();
		public bool orthographic;
		public float orthographicSize = 5f;

		internal override void OnAdded() => all.Add(this);
		internal override void Cloned() => all.Add(this);

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c.destroyed);
				return all.Find(c => c.on && c.go.tag == "MainCamera" && c.go.activeInHierarchy && c.go.InScene);
			}
		}

		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>
		/// The camera's rotation and viewport rect are ignored in both conversions; Unity applies
		/// them.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
		}
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
	}

	// Keeps its parameters; there are no clips or states.
	public class Animator : Behaviour
	{
		Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetBool(string name, bool value) => values[name] = value;
		public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
		public void SetFloat(string name, float value) => values[name] = value;
		public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;
		internal override void Cloned() => values = new Dictionary<string, object>(values);
	}

	public class ParticleSystem : Component
	{
		bool playing;
		MinMaxGradient start = Color.white;

		public bool isPlaying => playing;
		public MainModule main => new MainModule(this);
		/// <summary>
		/// Play only sets a flag here; no particles are emitted, unlike Unity.
		/// </summary>
		public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = true; }
		public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = false; }
		ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

		// Writes through to its system, so `var main = ps.main; main.startColor = c;` works.
		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) => this.system = system;
			public MinMaxGradient startColor { get => system.start; set => system.start = value; }
		}

		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) => this.color = color;
			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
		}
	}
}
