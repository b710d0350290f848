/*
 * Runs a vertical jumping player. Tilt, or the horizontal axis in the editor, sets sideways speed,
 * the sprite faces the direction of travel, and leaving one side of the screen wraps to the other.
 * Score is the greatest height reached, shown times ten, and falling below the screen ends the
 * game and saves the score. At Start a webservice request fetches top scores and places a name
 * marker at each score's height; each nearby alien triggers a one-time sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rigidbody2D))]
public class Player : MonoBehaviour
{
	public float movementSpeed = 20f;
	private List<int> positions = new List<int>();
	private float movement;
	private Rigidbody2D rigidBody;

	private float prevPositionX;
	private float prevPositionY;

	public bool immune;

	public Sprite upSprite;
	public Sprite normalDownSprite;
	public Sprite smallDownSprite;

	public GameObject boots;

	int score;

	Text scoreText;

	public GameObject invincibilityPlayer;

	public GameObject SoundsManager;

	public AudioClip fallAudio;
	public AudioClip alienAudio;

	public GameObject aliensContainer;

	public GameObject namePlace;
	private Vector3 rowNamePosition;
	private Vector3 screenPoint;


	int sleepTimeout;
	
	// Use this for initialization
	void Start()
	{
		// The old sleep setting is kept so FinishGame can restore it; the screen stays on during
		// play.
		sleepTimeout = Screen.sleepTimeout;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	
		scoreText = GameObject.Find ("ScoreText").GetComponent<Text> ();
		screenPoint = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)); // Gets world point for top right of screen
		
		rigidBody = GetComponent<Rigidbody2D>();
		score = 0;

		WWWForm form = new WWWForm();
		form.AddField("action", "getScores");
		form.AddField("game", "ObvonixJump");
		form.AddField("limit", "10");
		ConnectionManager.instance.CallWebservice(ConnectionManager.instance.GetUrl("sql.php"), form,
			delegate (string text, string error) {
				if(string.IsNullOrEmpty(error)){
					Hashtable values = MiniJsonExtensions.hashtableFromJson(text);
					if (values != null && values.ContainsKey("parameters") && values ["parameters"] != null) {
						for (int i = 0; i < (values ["parameters"] as ArrayList).Count; i++) {
							bool exists = true;
							string score = ((values ["parameters"] as ArrayList) [i] as Hashtable) [("score")].ToString();
							rowNamePosition.x = screenPoint.x-3;
							// Scores are displayed as height times ten, so dividing by ten puts a
							// marker at the height that earned it. For example, score "450"
							// becomes y 45, placed 3 units left of the right screen edge.
							rowNamePosition.y = int.Parse(score.Trim(new char[]{'"'}))/10;
							// Only one marker per height: a later entry whose height is already in
							// positions is skipped.
							for (int x = 0; x < positions.Count && exists; x++) {
								if (positions[x] == int.Parse(score.Trim(new char[]{'"'}))/10) {
									exists = false;
								}
							}
							if (exists) {
								positions.Add(int.Parse(score.Trim(new char[]{'"'}))/10);

								GameObject namePlaceObject = Instantiate(namePlace, rowNamePosition, Quaternion.identity);
								namePlaceObject.SetActive(true);

								namePlaceObject.transform.SetParent(namePlace.transform.parent);
								// The nick is upper-cased, stripped of quotes and written to the
								// marker's grandchild Text.
								string nick = ((values ["parameters"] as ArrayList) [i] as Hashtable) [("nick")].ToString().ToUpper();
								namePlaceObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = nick.Trim(new char[]{'"'});
							}
						}
					}
				}
			}
		);
	}

	// Update is called once per frame
	void Update()
	{
		if (Application.isEditor) {
			movement = Input.GetAxis("Horizontal") * movementSpeed;

		} else {
			movement = Input.acceleration.x * movementSpeed;
		}
		// Moves under 0.02 units are ignored. Otherwise the player flips to face the travel
		// direction, and the invincibility object takes the opposite x scale.
		if (Mathf.Abs(transform.position.x - prevPositionX) > 0.02f)
		{
			if (transform.position.x > prevPositionX)
			{
				if (transform.localScale.x == -1)
				{
					Vector3 pos = transform.position;
					if (pos.x.ToString("F3") != prevPositionX.ToString("F3"))
					{
						transform.localScale = new Vector2(1, 1);
						invincibilityPlayer.transform.localScale = new Vector2(-1, 1);
					}
				}
			}
			else if (transform.position.x < prevPositionX)
			{
				if (transform.localScale.x == 1)
				{
					Vector3 pos = transform.position;
					if (pos.x.ToString("F3") != prevPositionX.ToString("F3"))
					{
						transform.localScale = new Vector2(-1, 1);
						invincibilityPlayer.transform.localScale = new Vector2(1, 1);
					}
				}
			}

		}
		// While descending, normalDownSprite is swapped for upSprite.
		if(transform.position.y < prevPositionY)
		{
			if (GetComponent<SpriteRenderer>().sprite  == normalDownSprite) 
			{
				GetComponent<SpriteRenderer>().sprite  = upSprite;
			}
		}
		prevPositionX = transform.position.x;
		prevPositionY = transform.position.y;

		// Score only grows and is truncated: at y 12.7 with a score of 12, it stays 12 and shows
		// 120.
		score = (int)Mathf.Max (score, transform.position.y);
		scoreText.text = (score * 10).ToString ();

		// If the sprite's right edge passes the screen's left side, the player is moved to the
		// right edge. The next check mirrors this for the left edge passing the right side.
		Vector2 localCurrent = Camera.main.WorldToScreenPoint(new Vector2(transform.position.x+GetComponent<SpriteRenderer>().bounds.size.x/2, transform.position.y));
		if (localCurrent.x < 0f) 
		{
			transform.position = new Vector2(Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)).x, transform.position.y);
		}

		localCurrent = Camera.main.WorldToScreenPoint(new Vector2(transform.position.x-GetComponent<SpriteRenderer>().bounds.size.x/2, transform.position.y));
		if (localCurrent.x > Screen.width) 
		{
			transform.position = new Vector2(Camera.main.ScreenToWorldPoint(new Vector2(0f, Screen.height)).x, transform.position.y);
		}
		
		
		
		// The game is over once even the top edge is below the screen.
		localCurrent = Camera.main.WorldToScreenPoint(new Vector2(transform.position.x, transform.position.y+GetComponent<SpriteRenderer>().bounds.size.y/2));

		if (localCurrent.y < 0f) 
		{
			gameObject.SetActive (false);
			FinishGame ();
		}

		// Each alien's sound plays once, when the alien is between 5 below and 8 above the player.
		for(int i = 0; i < aliensContainer.transform.childCount; i++){
			if (aliensContainer.transform.GetChild(i).position.y - transform.position.y < 8.0f ){
				if(aliensContainer.transform.GetChild(i).position.y - transform.position.y > - 5.0f  && aliensContainer.transform.GetChild(i).GetComponent<Alien>().isAudioPlayed == false){
					SoundsManager.GetComponent<Sounds> ().PlayAudio (alienAudio, false);
					aliensContainer.transform.GetChild(i).GetComponent<Alien>().isAudioPlayed = true;
				}
			}
		}
	}

	/// <summary>
	/// Shows smallDownSprite for 0.1 s, then settles on normalDownSprite.
	/// </summary>
	public void ChangeToUpSprite(){
		GetComponent<SpriteRenderer>().sprite = smallDownSprite;
		Invoke ("ChangeToSmallSprite", 0.1f);
	}

	public void ChangeToSmallSprite(){
		GetComponent<SpriteRenderer>().sprite = normalDownSprite;
	}
	
	void FixedUpdate()
	{
		// Only horizontal velocity is set; vertical velocity comes from physics.
		if (GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic) {
			Vector2 velocity = rigidBody.velocity;
			velocity.x = movement;
			rigidBody.velocity = velocity;
		}
	}

	public void HideAlien(){
		SoundsManager.GetComponent<Sounds> ().StopAudio (alienAudio);
	}

	public void FinishGame()
	{

		Screen.sleepTimeout = sleepTimeout;
		SoundsManager.GetComponent<Sounds> ().PlayAudio (fallAudio, false);
		SoundsManager.GetComponent<Sounds> ().StopMusic ();

		// The saved score matches the shown one, score times ten.
		PlayerPrefs.SetInt ("LastScoreGame2", score *10);
		if (score*10 > PlayerPrefs.GetInt ("MaxScoreGame2")) {
			PlayerPrefs.SetInt ("MaxScoreGame2", score *10);
		}

		SceneManager.LoadScene ("GameOver", LoadSceneMode.Additive);

		// All audio stops half a second later, after the fall sound has started.
		Invoke ("RemoveAllAudios", 0.5f);

	}

	void RemoveAllAudios(){
		SoundsManager.GetComponent<Sounds> ().StopAllAudios ();
	}

	public void SetImmune(float removeTime)
	{
		// Restarting the timer means a new call replaces the old expiry rather than cutting it
		// short.
		CancelInvoke ("RemoveImmune");
		Invoke ("RemoveImmune", removeTime);
		immune = true;
	}

	void RemoveImmune()
	{
		GetComponent<Player> ().immune = false;
	}

}
