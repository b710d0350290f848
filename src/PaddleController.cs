using UnityEngine;

/// <summary>
/// The paddle (object named "paddle") follows the pointer's x while it is down, kept on screen.
/// While the laser power-up is on it shoots copies of the laser template upward.
/// </summary>
public class PaddleController : MonoBehaviour
{
	public ParticleSystem lostBallParticles;
	public GameObject laser;
	public float laserSpeed = 200f;
	public float laserInterval = 0.5f;
	public float laserLifetime = 2f;

	private Vector3 startPosition;
	private bool laserOn;
	private float nextShot;

	void Awake()
	{
		startPosition = transform.position;
	}

	void Update()
	{
		if (Input.GetMouseButton(0)) {
			float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
			float left = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
			float right = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
			float halfWidth = GetComponent<SpriteRenderer>().bounds.size.x / 2;
			x = Mathf.Clamp(x, left + halfWidth, right - halfWidth);
			transform.position = new Vector3(x, transform.position.y, transform.position.z);
		}

		if (laserOn && Time.time >= nextShot) {
			nextShot = Time.time + laserInterval;
			ShootLaser();
		}
	}

	void ShootLaser() {
		GameObject o = Instantiate(laser, transform.position, Quaternion.identity);
		o.SetActive(true);
		o.GetComponent<Rigidbody2D>().velocity = Vector2.up * laserSpeed;
		// Gone once it has left the field at the top.
		Destroy(o, laserLifetime);
	}

	public void ActivateLaser() {
		laserOn = true;
		nextShot = Time.time;
	}

	public void DeactivateLaser() {
		laserOn = false;
	}

	public void resetPaddle() {
		transform.position = startPosition;
	}

	public void showParticles() {
		lostBallParticles.Play();
		GetComponent<SpriteRenderer>().enabled = false;
	}

	public void hideParticles() {
		lostBallParticles.Stop();
		GetComponent<SpriteRenderer>().enabled = true;
	}
}
