/*
 * Drives the main ball (tag "ball") and its clones. The main ball rides the paddle through a
 * tutorial or countdown, then moves under physics, while clones launch from Start. Speed is one of
 * speed0–speed3, chosen by speedType and looked up by field name, and is re-applied every frame
 * while the ball moves. When the main ball falls with no clones left, startAgain costs a life
 * through HudManager, which calls spawnBall or finishGame back.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallController : MonoBehaviour
{
	[HideInInspector]
	public Vector3 previousPos;
	[HideInInspector]
	public float speed;
	[HideInInspector]
	public float defaultBallSize;
	[HideInInspector]
	public float actualBallSize;
	[HideInInspector]
	public bool isFireball;
	/// <summary>
	/// Must stay 0–3 so that "speed" + speedType names an existing field for the reflection
	/// lookups.
	/// </summary>
	public int speedType = 1;
	public float speed0;
	public float speed1;
	public float speed2;
	public float speed3;
	private Vector2 defaultPosition;
	public GameObject paddle;
	public HudManager hudManager;

	public Sprite normalBallImage;
	public Sprite fireBallImage;

	public PowerUpManager powerUpManager;

	private int secondsToStart;

	public ObstacleManager obstacleManager;

	public AudioClip countdownAudio;
	public AudioClip ballhitAudio;
	public GameObject SoundsManager;
	public GameObject tutorial;
	public Toggle toggleShowAgain;
	public Text toggleShowAgainLabel;
	// Use this for initialization
	void Start()
	{
		GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
		isFireball = false;

		if (this.gameObject.tag == "ball")
		{
			defaultPosition = new Vector2(transform.position.x, transform.position.y);
			defaultBallSize = this.gameObject.transform.localScale.x;
			hudManager.showLives();
			spawnBall();
		}
		else
		{
			GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
			Vector2 direction = new Vector2(0.2f, 1).normalized;
			GetComponent<Rigidbody2D>().velocity = direction * speed;
		}

		toggleShowAgainLabel.text = Translate.instance.GetParameter ("DO_NOT_SHOW_AGAIN");
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.name == "paddle") {
			float x = hitFactor(transform.position, col.transform.position);
			Vector2 direction = new Vector2(x, 1).normalized;
			if(speed == 0) {
				speed = float.Parse(this.GetType().GetField("speed" + speedType).GetValue(this).ToString());
			}
			GetComponent<Rigidbody2D>().velocity = direction * speed;
		}

		if(col.gameObject.tag == "ballcloned" || col.gameObject.tag == "ball"){
			SoundsManager.GetComponent<Sounds> ().PlayAudio (ballhitAudio, false);
		}
	}

	void Awake() {
		previousPos = this.gameObject.transform.localPosition;
	}

	/// <summary>
	/// The horizontal offset from the paddle centre, divided by 36, gives the bounce x; non-zero
	/// values smaller than 0.1 in size become ±0.1. Example: an offset of 18 gives 0.5 and a
	/// direction of about (0.447, 0.894); an offset of 2 becomes 0.1; dead centre stays 0 and goes
	/// straight up.
	/// </summary>
	float hitFactor(Vector2 ballPos, Vector2 paddlePos)
	{
		float x = (ballPos.x - paddlePos.x) / 36;
		if (x > 0 && x < 0.1f)
			x = 0.1f;
		else if (x < 0 && x > -0.1f)
			x = -0.1f;
		return x;
	}

	void Update()
	{
		// While parked, the ball follows the paddle's x.
		if (this.gameObject.tag == "ball" && GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Static) {
			this.gameObject.transform.position = new Vector3(paddle.transform.position.x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
		}

		// Static with isGameStarted set means the ball was just parked after falling. Clearing the
		// flag makes this run once, and with no clones present a life is taken 3 seconds later.
		if (this.gameObject.tag == "ball"  && GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Static && hudManager.isGameStarted) {
			hudManager.isGameStarted = false;
			GameObject[] clonedBalls = GameObject.FindGameObjectsWithTag ("ballcloned");
			if (clonedBalls.Length == 0) {
				paddle.GetComponent<PaddleController> ().showParticles ();
				Invoke ("startAgain", 3);
			}
		}

		// Keeps the direction from physics but forces the magnitude to the current tier. Tier
		// changes therefore apply at once, and any speed change from a bounce is undone each
		// frame.
		if (GetComponent<Rigidbody2D> ().bodyType == RigidbodyType2D.Dynamic) {
			GetComponent<Rigidbody2D> ().velocity = float.Parse(this.GetType().GetField("speed" + speedType).GetValue(this).ToString())  * GetComponent<Rigidbody2D> ().velocity.normalized;
		}

			
		previousPos = this.gameObject.transform.localPosition;

		// Below y -135 the ball is lost. Clones are destroyed, while the main ball shrinks to zero
		// scale and only parks once no clones remain; the check above then handles it.
		if (this.gameObject.transform.position.y <= -135) {
			GameObject[] clonedBalls = GameObject.FindGameObjectsWithTag ("ballcloned");
			if (this.gameObject.tag == "ball") {
				this.gameObject.transform.localScale = new Vector3 (0, 0, 1);
				if (clonedBalls.Length == 0) {
					GetComponent<Rigidbody2D> ().bodyType = RigidbodyType2D.Static;
				}
			} else {
				Destroy (this.gameObject);
			}
		}
	}

	void startAgain() {
		paddle.GetComponent<PaddleController> ().hideParticles ();
		hudManager.StopCounter ();
		hudManager.reduceLife ();
	}

	/// <summary>
	/// Resets the main ball, paddle, power-ups and obstacles. It then shows the tutorial on the
	/// session's first spawn if the PlayerPrefs flag is unset, and otherwise starts the countdown;
	/// HideTutorial starts it in the tutorial case.
	/// </summary>
	public void spawnBall() {
		actualBallSize = defaultBallSize;
		this.gameObject.SetActive(false);
		ChangeFireBallIcon(false);
		hudManager.DeactivateBlink();
		GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
		speedType = 1;
		speed = float.Parse(this.GetType().GetField("speed" + speedType).GetValue(this).ToString());
		resetScaleBall();
		
		transform.position = defaultPosition;

		paddle.SetActive (false);
		paddle.SetActive (true);
		paddle.GetComponent<PaddleController> ().resetPaddle ();


		this.gameObject.SetActive(true);

		powerUpManager.DeactivatePowerUps(-1);
		obstacleManager.RemoveAll();

		secondsToStart = 3;
		hudManager.countDownLabel.text = "3";

		if (PlayerPrefs.GetInt ("tutorialRoberto") == 0 && hudManager.firstTime == true) {
			tutorial.SetActive (true);
		} else {
			// Shows 3 at once, then repeats each second; cancelling first keeps a second countdown
			// from running alongside.
			CountDown ();
			CancelInvoke ("CountDown");
			InvokeRepeating("CountDown", 1, 1);
		}

		hudManager.firstTime = false;
	}

	public void HideTutorial() {
		if (tutorial.activeSelf == true) {
			tutorial.SetActive (false);
			if (toggleShowAgain.isOn == true) {
				PlayerPrefs.SetInt ("tutorialRoberto", 1);
			}
			CountDown();
			CancelInvoke ("CountDown");
			InvokeRepeating("CountDown", 1, 1);
		}
	}

	/// <summary>
	/// Unlike spawnBall, this cancels every pending invoke, including the countdown and startAgain,
	/// and leaves paddle control disabled and the ball hidden.
	/// </summary>
	public void finishGame() {
		hudManager.countDownLabel.text = string.Empty;
		ChangeFireBallIcon(false);
		hudManager.DeactivateBlink();
		GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
		resetScaleBall();

		transform.position = defaultPosition;

		paddle.GetComponent<PaddleController> ().resetPaddle ();

		paddle.GetComponent<PaddleController> ().enabled = false;
		paddle.SetActive (false);
		paddle.SetActive (true);
		powerUpManager.DeactivatePowerUps(-1);
		obstacleManager.RemoveAll();
		obstacleManager.FinishGame();
		CancelInvoke ();
		this.gameObject.SetActive(false);
	}

	public void resetScaleBall () {
		this.gameObject.transform.localScale = new Vector3 (defaultBallSize,defaultBallSize,1);
		actualBallSize = defaultBallSize;
	}

	public void ChangeFireBallIcon(bool isFire) {
		isFireball = isFire;
		if (isFire) {
			this.gameObject.GetComponent<SpriteRenderer>().sprite = fireBallImage;
			this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
		} else {
			this.gameObject.GetComponent<SpriteRenderer>().sprite = normalBallImage;
			this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Starting from 3, the calls show 3, 2 and 1 a second apart. The fourth shows 0, clears the
	/// label, starts the HUD and power-up timers and launches the ball along (0.5, 1) normalised.
	/// secondsToStart ends at -1 until spawnBall resets it.
	/// </summary>
	void CountDown(){
		SoundsManager.GetComponent<Sounds> ().PlayAudio (countdownAudio, false);
		hudManager.countDownLabel.text = secondsToStart.ToString();
		if (secondsToStart == 0) {
			hudManager.countDownLabel.text = string.Empty;
			CancelInvoke("CountDown");
			hudManager.StartCounter();
			Vector2 direction = new Vector2(0.5f, 1).normalized;

			hudManager.isGameStarted = true;

			GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
			GetComponent<Rigidbody2D>().velocity = direction * speed;

			powerUpManager.StartCounter();
		}
		secondsToStart--;
	}

	/// <summary>
	/// Drops one tier: 1 goes to 0, and 2 or 3 go to 1; tier 0 stays.
	/// </summary>
	public void ActivateSlowSpeed() {
		if (speedType == 1) {
			speedType = 0;
		} else if (speedType == 2 || speedType == 3) {
			speedType = 1;
		}
		speed = float.Parse(this.GetType().GetField("speed" + speedType).GetValue(this).ToString());
	}

	/// <summary>
	/// Caps at tier 3; HudManager calls this every 20 counted seconds.
	/// </summary>
	public void IncrementSpeed () {
		if (speedType < 3) {
			speedType++;
			speed = float.Parse(this.GetType().GetField("speed" + speedType).GetValue(this).ToString());
		}
	}


}
