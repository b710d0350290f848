using UnityEngine;

public class Alien : MonoBehaviour
{
	public GameObject player;
	public GameObject alienInsidePlayer;
	public GameObject alienRay;
	public GameObject pocoyoInsideRay;
	public GameObject mask;
	public GameObject platformsContainer;
	private Vector2 velocity;

	public GameObject invincibilityPlayer;
	
	// Initial position to calculate the flying pattern.
	private Vector3 initialPosition;
	
	// Steps for the flying pattern with the sinus function.
	private float speedX;
	private float speedY;
	
	// Flag that controls the trigger collider2d that players or shots activate.
	private bool triggerEntered;

	// Audios.
	public GameObject SoundsManager;
	public AudioClip abducteAudio;
	public AudioClip alienGoAudio;
	public AudioClip alienDieAudio;
	
	// Flag that controls the times that run the audio.
	public bool isAudioPlayed;

	void Start()
	{
		// The hover traces an ellipse around initialPosition. Each half-width is random up to 0.3
		// units, and a negative value reverses that axis.
		isAudioPlayed = false;
		
		// The initial position saved for the flying pattern.
		initialPosition = transform.position;
		
		triggerEntered = false;
		
		// Random speeds.
		speedX = Random.Range(-0.3f, 0.3f);
		speedY = Random.Range(-0.3f, 0.3f);
	}
	
	void Update()
	{
		// Once an abduction starts, the hover and the off-screen check both stop so the tweens
		// alone move the alien. The check uses the sprite's top edge, so the alien is removed only
		// once it is fully below the screen. All aliens share Time.time and so hover in phase,
		// with a period of about 6.28 s.
		if(!triggerEntered)
		{
			// We get the screen position of the alien.
			Vector2 screenPosition = Camera.main.WorldToScreenPoint(new Vector2(transform.position.x, transform.position.y + GetComponent<SpriteRenderer>().bounds.size.y/2));
		
			// Movement function defined by the value displacement of the sinus function.
			transform.position = new Vector3(initialPosition.x + Mathf.Cos(Time.time)*speedX, initialPosition.y + Mathf.Sin(Time.time)*speedY, 0);
			
			// If the alien falls from the screen, it is destroyed.
			if (screenPosition.y < 0)
				Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Any collider entering the trigger counts; col is never checked.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		// If the player touches the alien and is not immune, the alien either dies or abducts the player.
		if (triggerEntered == false && player.GetComponent<Player>().immune == false)
		{
			// If the chef hat picked up.
			if(invincibilityPlayer.activeSelf)
			{
				// With invincibility active the alien dies and no abduction starts.
				SoundsManager.GetComponent<Sounds>().PlayAudio(alienDieAudio, false);
				
				Destroy(gameObject);
			}
			else
			{
				// Stop the tweens on the player.
				iTween.Stop(player);
				
				// The alien and the player returned to their original positions.
				transform.position = initialPosition;
				// The player jumps to the alien's starting point before the tween pulls it up
				// under the alien.
				player.transform.position = initialPosition;
				player.transform.localRotation = Quaternion.identity;
				player.transform.rotation = Quaternion.identity;
				player.GetComponent<Player>().HideAlien();
			
				// The player sprite turns visible and its children are disabled.
				player.GetComponent<SpriteRenderer>().enabled = true;
				
				for(int i = 0; i < player.transform.childCount; i++)
				{
					player.transform.GetChild(i).gameObject.SetActive(false);
				}
				
				// At the platforms container, we cancel all the platforms invokes.
				for(int i = 0; i < platformsContainer.transform.childCount; i++)
				{
					// Children without Platform are skipped. CancelInvoke stops every pending
					// Invoke on each Platform.
					if(platformsContainer.transform.GetChild(i).GetComponent<Platform>())
					{
						platformsContainer.transform.GetChild(i).GetComponent<Platform>().CancelInvoke();
					}
				}
				
				// We do not want the invokes from the aliens be running again, and the mask activated.
				CancelInvoke();
				mask.SetActive(true);
				// A static body is not moved by physics, so only the tweens place the player from
				// here on.
				player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
				player.GetComponent<Player>().enabled = false;
				player.transform.localScale = new Vector2(1,1);
				
				// Tweens to the player show that the alien abducts it.
				iTween.MoveTo(player, iTween.Hash("x", transform.position.x, "y", transform.position.y - 1.45f, "islocal", false, "time", 0.4f, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "Abducte", "oncompletetarget", gameObject));
	
				// Stop the tweens on the alien inside the player.
				iTween.Stop(alienInsidePlayer);
			
				// Set last so that later contacts during the abduction do nothing.
				triggerEntered = true;
			}
		}
	}
	
	// The game function for the alien that abducts the player.
	void Abducte()
	{		
		// Called from the 0.4 s pull tween's oncomplete.
		SoundsManager.GetComponent<Sounds>().PlayAudio(abducteAudio, false);
		
		alienInsidePlayer.SetActive(true);
		player.GetComponent<SpriteRenderer>().enabled = false;
		alienRay.SetActive(true);
				
		// Tween on the player inside the ray.
		iTween.MoveTo(pocoyoInsideRay, iTween.Hash("y", 2, "islocal", true, "time", 4f, "delay", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
			
		// Tween on alien ray go out the scene.
		iTween.MoveTo(alienRay, iTween.Hash("y", 2, "islocal", true, "time", 1f, "delay", 1.5f, "easetype", iTween.EaseType.easeOutExpo));
		
		// Tween on the transparency of the player inside the ray.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 4f, "onupdatetarget", gameObject, "onupdate", "tweenUpdateCallBack", "easetype", iTween.EaseType.easeOutExpo));
			
		// Timeline from here: the fade runs 0 to 4 s, the ray leaves from 1.5 to 2.5 s, the
		// leaving sound plays at 1.7 s, and the alien starts rising at 2 s. FinishGame follows 1 s
		// after that.
		Invoke("PlayAudioAlienGo", 1.7f);
		Invoke("AlienGoUp", 2f);
	}
	
	// The updatetarget of the tween used to modify the alpha transparency of the player inside the ray.
	void tweenUpdateCallBack(float newValue)
	{
		// Only alpha is tweened; RGB is forced to white.
		pocoyoInsideRay.GetComponent<SpriteRenderer>().color = new Color (1f, 1f, 1f, newValue);
	}
	
	// Plays the audio of the alien go.
	void PlayAudioAlienGo()
	{
		SoundsManager.GetComponent<Sounds>().PlayAudio(alienGoAudio, false);
	}
	
	void AlienGoUp()
	{
		// The player is deactivated before the rise. FinishGame is still reached through this
		// alien's tween callback.
		player.SetActive(false);
		
		// Tween on the alien that exits the scene.
		iTween.MoveTo(gameObject, iTween.Hash("y", transform.position.y + 10f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeInOutExpo, "oncomplete", "FinishGame", "oncompletetarget", gameObject));
	}
	
	void FinishGame()
	{
		player.GetComponent<Player>().FinishGame();
	}
}
