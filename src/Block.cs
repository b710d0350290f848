/*
 * Handles one brick. Its sprite comes from its 1-based type, and each ball collision or laser hit
 * spends one of hits_required and scores 10 points. At zero the block hides, bursts particles from
 * its first child, may drop a power-up and decrements the level's block count. The last block
 * advances the level, and the object is destroyed 0.8 s later.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour
{
	[HideInInspector]
	public int type;
	[HideInInspector]
	public int hits_required;
	public Transform PowerUpsContainer;
	public HudManager hudManager;
	public GameObject powerUp;
	public PowerUpManager powerUpManager;

	public Sprite[] blockSprites;
	public Sprite[] hardBlockSprites;
	public Sprite[] unbreakableBlockSprites;

	public Color[] particleColor;

	public AudioClip normalBlockAudio;
	public AudioClip hardBlockAudio;
	public AudioClip unbreakableBlockAudio;
	public AudioClip breakBlockAudio;
	public GameObject SoundsManager;

	void Start()
	{
		// type is 1-based, so type 1 uses blockSprites[0].
		Sprite blockTypeToUse = blockSprites[(GetComponent<Block>().type -1)];
		gameObject.GetComponent<SpriteRenderer>().sprite = blockTypeToUse;
	}

	void OnCollisionEnter2D(Collision2D col) {
		if (col.gameObject.tag == "ball" || col.gameObject.tag == "ballcloned") {
			HitBlock ();
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag == "laser") {
			HitBlock ();
		} else if (col.gameObject.tag == "ball" || col.gameObject.tag == "ballcloned") {
			// A ball entering as a trigger removes the block outright, skipping hits_required and
			// the hit points.
			RemoveBlock ();
		}
	}

	void RemoveBlock() {
		gameObject.GetComponent<SpriteRenderer> ().enabled = false;
		gameObject.GetComponent<BoxCollider2D>().enabled = false;
		gameObject.transform.GetChild(0).gameObject.SetActive(true);

		var main = gameObject.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().main;
		main.startColor = particleColor [type-1];

		hudManager.levelLoader.block_count--;

		if (powerUpManager.CheckIfWillBeSpawned()) {
			GameObject o;
			// The power-up spawns 12 units below the block, under PowerUpsContainer.
			o = Instantiate( powerUp , new Vector3( gameObject.transform.position.x, gameObject.transform.position.y - 12 ,0) , Quaternion.identity );
			o.transform.SetParent (PowerUpsContainer);
		}

		if (hudManager.levelLoader.block_count == 0  ) {
			hudManager.nextLevel ();
		}

		SoundsManager.GetComponent<Sounds> ().PlayAudio (breakBlockAudio, false);

		// Delayed so the particle burst can play before the object goes.
		Invoke ("DestroyObject", 0.8f);

	}

	void DestroyObject() {
		Destroy(gameObject);
	}

	void HitBlock() {
		// GetComponent<Block>() is this same component.
		gameObject.GetComponent<Block>().hits_required--;
		hudManager.increasePoints(10);
		if (gameObject.GetComponent<Block>().hits_required == 0) {
			SoundsManager.GetComponent<Sounds> ().PlayAudio (normalBlockAudio, false);
			RemoveBlock();
		} else if (gameObject.GetComponent<Block>().type == 8) {
			SoundsManager.GetComponent<Sounds> ().PlayAudio (hardBlockAudio, false);
			//ANIMACIÓN CHOQUE
			if (gameObject.GetComponent<Block>().hits_required > 0) {
				Sprite blockTypeToUse = hardBlockSprites[gameObject.GetComponent<Block>().hits_required-1];
				gameObject.GetComponent<SpriteRenderer>().sprite = blockTypeToUse;
			}
		} else if (gameObject.GetComponent<Block>().type == 9) {
			// Type 9 plays five frames of unbreakableBlockSprites 0.1 s apart, ending on the last.
			SoundsManager.GetComponent<Sounds> ().PlayAudio (unbreakableBlockAudio, false);
			for (int i = 0; i < 5; i++) {
				StartCoroutine (animateUnbreableBlock (i, i*0.1f));
			}
		}



	}

	IEnumerator animateUnbreableBlock(int i, float delay) {
		yield return new WaitForSeconds (delay);
		Sprite icon = unbreakableBlockSprites [i];
		this.gameObject.GetComponent<SpriteRenderer> ().sprite = icon;
	}
}
