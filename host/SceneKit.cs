/*
 * Every builder here creates a new GameObject at the given parent and local x, y. The UI helpers
 * add a RectTransform and then one control, wiring the listener passed in. Sprites and clips are
 * new blank objects made from a name alone. The camera, sound and connection helpers make whole
 * ready objects for the scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// Small builders the scenes share: objects, UI controls, bodies and blank placeholder art.
public static class SceneKit
{
	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent);
		// The position is set after parenting, so x and y are relative to the parent, or world
		// values when there is none.
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	// A template kept out of the scene: only its copies live.
	public static GameObject Prefab(string name)
	{
		return EngineLoop.MakePrefab(new GameObject(name));
	}

	public static GameObject Ui(string name, Transform parent = null)
	{
		var go = Obj(name, parent);
		go.AddComponent<RectTransform>();
		return go;
	}

	public static Text Label(string name, Transform parent = null)
	{
		return Ui(name, parent).AddComponent<Text>();
	}

	public static Button Button(string name, Transform parent, UnityAction onClick)
	{
		var button = Ui(name, parent).AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	public static Toggle Toggle(string name, Transform parent, UnityAction<bool> onChanged = null)
	{
		var toggle = Ui(name, parent).AddComponent<Toggle>();
		// Only the toggle's listener is optional; Button and Slider always add theirs.
		if (onChanged != null) toggle.onValueChanged.AddListener(onChanged);
		return toggle;
	}

	public static Slider Slider(string name, Transform parent, UnityAction<float> onChanged)
	{
		var slider = Ui(name, parent).AddComponent<Slider>();
		slider.onValueChanged.AddListener(onChanged);
		return slider;
	}

	public static InputField Field(string name, Transform parent)
	{
		return Ui(name, parent).AddComponent<InputField>();
	}

	public static Sprite Blank(string name, float width = 1, float height = 1)
	{
		return new Sprite(name, width, height);
	}

	public static Sprite[] Blanks(string name, int count, float width = 1, float height = 1)
	{
		var sprites = new Sprite[count];
		// The index goes after the name, so Blanks("brick", 3) gives brick0, brick1 and brick2. A
		// count of 0 gives an empty array.
		for (int i = 0; i < count; i++) sprites[i] = Blank(name + i, width, height);
		return sprites;
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip(name);
	}

	public static SpriteRenderer Art(GameObject go, float width, float height)
	{
		var renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = Blank(go.name, width, height);
		return renderer;
	}

	public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
	{
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}

	public static Rigidbody2D Body(GameObject go, RigidbodyType2D type = RigidbodyType2D.Dynamic, float gravityScale = 1)
	{
		var body = go.AddComponent<Rigidbody2D>();
		body.bodyType = type;
		body.gravityScale = gravityScale;
		return body;
	}

	public static Camera MainCamera(float orthographicSize, float x = 0, float y = 0)
	{
		var go = Obj("Main Camera", null, x, y);
		// The tag lets Camera.main find this camera.
		go.tag = "MainCamera";
		// Obj has set z to 0; moving the camera to -10 puts sprites at z 0 ahead of it.
		go.transform.position = new Vector3(x, y, -10);
		var camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = orthographicSize;
		return camera;
	}

	public static GameObject SoundsManager()
	{
		var go = Obj("SoundsManager");
		// Music plays on this source, and Sounds.PlayAudio adds its effect sources to the same
		// object.
		go.AddComponent<Sounds>().musicSource = go.AddComponent<AudioSource>();
		return go;
	}

	public static ConnectionManager Connection()
	{
		var connection = Obj("ConnectionManager").AddComponent<ConnectionManager>();
		// Awake has already run during AddComponent, so instance is set before the URL replaces
		// the default.
		connection.serverUrl = HostApp.ServerUrl;
		return connection;
	}
}
