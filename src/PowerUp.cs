using UnityEngine;

/// <summary>
/// Dropped by a block (tag "powerup"). It takes a random kind, falls, and is applied when it meets
/// the paddle.
/// </summary>
public class PowerUp : MonoBehaviour
{
	public PowerUpManager powerUpManager;
	public float fallSpeed = 40f;
	// One icon per kind, in PowerUpManager's order.
	public Sprite[] kindSprites;
	[HideInInspector]
	public int kind;
	private bool caught;

	void Start()
	{
		kind = Random.Range(0, PowerUpManager.KINDS);
		if (kindSprites != null && kind < kindSprites.Length) {
			GetComponent<SpriteRenderer>().sprite = kindSprites[kind];
		}
	}

	void Update() {
		transform.Translate(0, -fallSpeed * Time.deltaTime, 0);
		// Below -135 it is out of the field, as the ball is.
		if (transform.position.y <= -135) {
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		Catch(col.gameObject);
	}

	void OnCollisionEnter2D(Collision2D col) {
		Catch(col.gameObject);
	}

	void Catch(GameObject other) {
		if (other.name == "paddle" && !caught) {
			caught = true;
			powerUpManager.ActivatePowerUp(kind);
			Destroy(gameObject);
		}
	}
}
