/*
 * Keeps the run's state: lives, score, the level sequence and a play-time counter. It loads a
 * random level at Start and again after each clear, taking levels without repeats until all are
 * used. Losing a life respawns the ball through BallController, and losing the last one saves the
 * scores and opens the GameOver scene over this one. Every 20 counted seconds, all balls speed up.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HudManager : MonoBehaviour
{
	[HideInInspector]
	public int level;
	[HideInInspector]
	public int score;
	public Text scoreLabel;
	public Text countDownLabel;
	public PaddleController paddleController;
	public GameObject blink;
	public GameObject live1;
	public GameObject live2;
	public GameObject live3;
	public GameObject live4;
	public GameObject live5;
	public GameObject ball;
	public Transform ballsContainer;
	public int totalLevels;
	private int seconds;
	[HideInInspector]
	public bool isGameStarted;
	[HideInInspector]
	public LevelLoader levelLoader;
	[HideInInspector]
	public int lives = 3;
	public AudioClip gameOverAudio;
	public AudioClip nextLevelAudio;
	public GameObject SoundsManager;
	public ObstacleManager obstacleManager;
	public Transform powerUpsContainer;
	List<int> levelsToUse;
	[HideInInspector]
	public bool firstTime = true;
	// Use this for initialization
	void Start()
	{
		levelsToUse = new List<int>();
		level = ChooseLevel();
		levelLoader = GetComponent<LevelLoader>();
		levelLoader.loadLevel(level);
		seconds = 0;
	}

	public void showLives() {
		// Shows one icon per life, up to five.
		live1.SetActive(lives >= 1);
		live2.SetActive(lives >= 2);
		live3.SetActive(lives >= 3);
		live4.SetActive(lives >= 4);
		live5.SetActive(lives >= 5); 
	}

	public void reduceLife() {
		GameObject[] powerUps = GameObject.FindGameObjectsWithTag("powerup");
		for (int i = 0; i < powerUps.Length; i++) {
			Destroy(powerUps[i].GetComponent<PowerUp>().gameObject);
		}

		// Power-ups in play are removed first; at zero lives the game ends instead of respawning.
		lives--;
		if (lives == 0) {
			FinishGame();
			ball.GetComponent<BallController>().finishGame();
		} else {
			ball.GetComponent<BallController>().spawnBall();
		}
		showLives();
	}

	public void increaseLife() {
		// increaseLife stops at five, matching the five icons.
		if (lives < 5) {
			lives++;
		}
		showLives();
	}

	public void increasePoints(int value)
	{
		score = score + value;
		scoreLabel.text = score.ToString();
	}

	public void nextLevel() {

		SoundsManager.GetComponent<Sounds> ().PlayAudio (nextLevelAudio, false);

		isGameStarted = false;

		GameObject[] powerUps = GameObject.FindGameObjectsWithTag("powerup");
		for (int i = 0; i < powerUps.Length; i++) {
			Destroy(powerUps[i].GetComponent<PowerUp>().gameObject);
		}

		GameObject[] balls = GameObject.FindGameObjectsWithTag("ballcloned");
		for (int i = 0; i < balls.Length; i++) {
			Destroy(balls[i].GetComponent<BallController>().gameObject);
		}

		GameObject[] lasers = GameObject.FindGameObjectsWithTag("laser");
		for (int i = 0; i < lasers.Length; i++) {
			Destroy(lasers[i]);
		}

		obstacleManager.RemoveAll();
			// Must run before SetActive(false): FindGameObjectWithTag only finds active objects,
			// and ChangeLevel needs this reference to bring the ball back.
			ball = GameObject.FindGameObjectWithTag("ball");
			ball.SetActive(false);
			PaddleController paddle = GameObject.Find ("paddle").GetComponent<PaddleController> ();
			paddle.GetComponent<PaddleController> ().enabled = false;
		// The one-second gap leaves the board empty before the new level loads.
		Invoke("ChangeLevel", 1.0f);
	}

	void ChangeLevel() {
		level = ChooseLevel();
		levelLoader.loadLevel(level);
		ball.SetActive(true);
		ball.GetComponent<BallController>().spawnBall();
		PaddleController paddle = GameObject.Find ("paddle").GetComponent<PaddleController> ();
		paddle.GetComponent<PaddleController> ().enabled = true;
	}

	/// <summary>
	/// Only starts when hidden, and hides itself after 10 seconds unless DeactivateBlink comes
	/// first.
	/// </summary>
	public void ActivateBlink() {
		if (!blink.activeSelf) {
			blink.SetActive (true);
			CancelInvoke ("DeactivateBlink");
			CancelInvoke ("ActivateBlink");
			ReactivateBlink ();
			Invoke ("DeactivateBlink", 10);
		}
	}

	public void DeactivateBlink() {
		CancelInvoke ("DeactivateBlink");
		CancelInvoke ("ActivateBlink");
		blink.SetActive (false);
	}

	/// <summary>
	/// If the blink is fully opaque, the tween is reversed; otherwise it replays after 2 seconds.
	/// </summary>
	public void BlinkFinished() {
		if (blink.GetComponent<CanvasGroup>().alpha == 1.0) {
			blink.GetComponent<UIAlphaTween> ().ReverseTween ();
		} else {
			Invoke ("ReactivateBlink", 2);
		}
	}

	void ReactivateBlink() {
		blink.GetComponent<UIAlphaTween> ().Stop ();
		blink.GetComponent<UIAlphaTween> ().PlayTween ();
	}

	public void StartCounter () {
		seconds = 0;
		// Counts the first second at once, then one per second.
		IncrementCounter ();
		InvokeRepeating ("IncrementCounter", 1, 1);
	}

	public void StopCounter () {
		CancelInvoke ("IncrementCounter");
	}

	public int GetSecondsCounter () {
		return seconds;
	}

	/// <summary>
	/// Adds a second outside the timer, so the next tick can reach the 20-second speed-up sooner.
	/// </summary>
	public void IncrementCounterExtra () {
		seconds++;
	}

	/// <summary>
	/// Draws levels without repetition: the pool refills with 1..totalLevels when empty, and each
	/// pick is removed. With totalLevels at 3, three calls return 1, 2 and 3 in some order before
	/// any repeats. totalLevels must be at least 1.
	/// </summary>
	int ChooseLevel () {
		if (levelsToUse.Count == 0) {
			for ( int auxCount = 1; auxCount <= totalLevels; auxCount++) {
				levelsToUse.Add (auxCount);
			}
		}

		int random = Random.Range (0, levelsToUse.Count);
		int levelToReturn = levelsToUse [random];
		levelsToUse.RemoveAt (random);
		return levelToReturn;
	}

	void IncrementCounter () {
		seconds++;
		// Every 20 counted seconds the count restarts, and every ball, clones and main alike, goes
		// up a speed tier.
		if (seconds >= 20) {
			seconds = 0;
			GameObject ballInitial = GameObject.FindGameObjectWithTag ("ball");
			GameObject[] balls = GameObject.FindGameObjectsWithTag ("ballcloned");
			for (int i = 0; i < balls.Length; i++) {
				balls[i].GetComponent<BallController>().IncrementSpeed ();
			}
			if (ballInitial) {
				ballInitial.GetComponent<BallController>().IncrementSpeed ();
			}
		}
	}
		
	public void FinishGame()
	{
		SoundsManager.GetComponent<Sounds> ().PlayAudio (gameOverAudio, false);
		SoundsManager.GetComponent<Sounds> ().StopMusic ();
		// Stores this run's score and raises the best score when beaten; Player uses separate
		// keys.
		PlayerPrefs.SetInt ("LastScoreGame1", score);
		if (score > PlayerPrefs.GetInt ("MaxScoreGame1")) {
			PlayerPrefs.SetInt ("MaxScoreGame1", score);
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene ("GameOver", UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}
}
