/*
 * Scrolls the sprite's texture by the object's position times a per-axis speed, in play mode and
 * in the editor alike.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Parallax : MonoBehaviour {

    private SpriteRenderer _renderer;
    private Material _mainTexture;
    public float speedX = 1f;
    public float speedY = 1f;

    // Use this for initialization
    void Start () {
        _renderer = GetComponent<SpriteRenderer>();
        // Reading .material gives this renderer its own material instance, so changing the offset
        // leaves the shared asset alone.
        _mainTexture = _renderer.material;
	}
	
	// Update is called once per frame
	void Update () {

        Vector3 position = transform.position;

        _mainTexture.SetTextureOffset("_MainTex", new Vector2(position.x * speedX, position.y * speedY));

    }
}
