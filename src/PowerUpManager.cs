using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Kinds: 0 slow, 1 fire, 2 extra life, 3 multiball, 4 big ball, 5 laser. Fire, big ball and
/// laser last duration seconds, counted once per second from StartCounter, while the blink shows.
/// </summary>
public class PowerUpManager : MonoBehaviour
{
	public const int KINDS = 6;
	public const int SLOW = 0;
	public const int FIRE = 1;
	public const int LIFE = 2;
	public const int MULTIBALL = 3;
	public const int BIGBALL = 4;
	public const int LASER = 5;

	public HudManager hudManager;
	public float probability = 0.2f;
	public int duration = 10;
	public int extraBalls = 2;
	public float bigBallScale = 1.5f;

	private int[] secondsLeft = new int[KINDS];

	public bool CheckIfWillBeSpawned() {
		return Random.value < probability;
	}

	public void StartCounter() {
		CancelInvoke("Tick");
		InvokeRepeating("Tick", 1, 1);
	}

	void Tick() {
		for (int kind = 0; kind < KINDS; kind++) {
			if (secondsLeft[kind] > 0) {
				secondsLeft[kind]--;
				if (secondsLeft[kind] == 0) {
					DeactivatePowerUps(kind);
				}
			}
		}
	}

	public void ActivatePowerUp(int kind) {
		List<BallController> balls = BallsInPlay();
		if (kind == SLOW) {
			for (int i = 0; i < balls.Count; i++) {
				balls[i].ActivateSlowSpeed();
			}
		} else if (kind == FIRE) {
			for (int i = 0; i < balls.Count; i++) {
				balls[i].ChangeFireBallIcon(true);
			}
		} else if (kind == LIFE) {
			hudManager.increaseLife();
		} else if (kind == MULTIBALL) {
			SpawnBalls(balls);
		} else if (kind == BIGBALL) {
			for (int i = 0; i < balls.Count; i++) {
				balls[i].actualBallSize = balls[i].defaultBallSize * bigBallScale;
				balls[i].transform.localScale = new Vector3(balls[i].actualBallSize, balls[i].actualBallSize, 1);
			}
		} else if (kind == LASER) {
			hudManager.paddleController.ActivateLaser();
		}

		if (kind == FIRE || kind == BIGBALL || kind == LASER) {
			secondsLeft[kind] = duration;
			// The blink restarts, so it shows as long as the newest power-up lasts.
			hudManager.DeactivateBlink();
			hudManager.ActivateBlink();
		}
	}

	/// <summary>
	/// Ends one kind, or every kind and the counter with -1.
	/// </summary>
	public void DeactivatePowerUps(int kind) {
		if (kind == -1) {
			CancelInvoke("Tick");
			for (int i = 0; i < KINDS; i++) {
				DeactivatePowerUps(i);
			}
			return;
		}

		secondsLeft[kind] = 0;
		List<BallController> balls = BallsInPlay();
		if (kind == FIRE) {
			for (int i = 0; i < balls.Count; i++) {
				balls[i].ChangeFireBallIcon(false);
			}
		} else if (kind == BIGBALL) {
			for (int i = 0; i < balls.Count; i++) {
				balls[i].resetScaleBall();
			}
		} else if (kind == LASER) {
			hudManager.paddleController.DeactivateLaser();
		}

		if (secondsLeft[FIRE] == 0 && secondsLeft[BIGBALL] == 0 && secondsLeft[LASER] == 0) {
			hudManager.DeactivateBlink();
		}
	}

	// The main ball while it is visible, and every cloned ball.
	List<BallController> BallsInPlay() {
		List<BallController> balls = new List<BallController>();
		if (hudManager.ball != null && hudManager.ball.activeSelf && hudManager.ball.transform.localScale.x != 0) {
			balls.Add(hudManager.ball.GetComponent<BallController>());
		}
		GameObject[] clones = GameObject.FindGameObjectsWithTag("ballcloned");
		for (int i = 0; i < clones.Length; i++) {
			balls.Add(clones[i].GetComponent<BallController>());
		}
		return balls;
	}

	// Copies of the main ball beside a ball in play; BallController launches them as clones.
	void SpawnBalls(List<BallController> balls) {
		if (balls.Count == 0) {
			return;
		}
		Transform source = balls[0].transform;
		float width = source.GetComponent<SpriteRenderer>().bounds.size.x;
		for (int i = 0; i < extraBalls; i++) {
			float offset = (i % 2 == 0 ? 1 : -1) * (i / 2 + 1) * width * 1.5f;
			GameObject o = Instantiate(hudManager.ball, source.position + new Vector3(offset, 0, 0), Quaternion.identity);
			o.tag = "ballcloned";
			o.transform.SetParent(hudManager.ballsContainer);
			o.transform.localScale = source.localScale;
			BallController ball = o.GetComponent<BallController>();
			ball.speed = balls[0].speed;
			ball.speedType = balls[0].speedType;
			ball.actualBallSize = balls[0].actualBallSize;
		}
	}
}
