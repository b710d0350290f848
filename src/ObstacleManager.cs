using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// During play, copies of the obstacle template appear at random inside the area between the
/// blocks and the paddle (areaMin to areaMax, world space), at most maxObstacles at once.
/// </summary>
public class ObstacleManager : MonoBehaviour
{
	public GameObject obstacle;
	public Transform obstaclesContainer;
	public HudManager hudManager;
	public Vector2 areaMin;
	public Vector2 areaMax;
	public int maxObstacles = 3;
	public float interval = 5f;
	public float lifetime = 15f;

	List<GameObject> obstacles = new List<GameObject>();

	void Start()
	{
		InvokeRepeating("PlaceObstacle", interval, interval);
	}

	void PlaceObstacle() {
		obstacles.RemoveAll(o => o == null);
		if (!hudManager.isGameStarted || obstacles.Count >= maxObstacles) {
			return;
		}
		Vector3 position = new Vector3(Random.Range(areaMin.x, areaMax.x), Random.Range(areaMin.y, areaMax.y), 0);
		GameObject copy = Instantiate(obstacle, position, Quaternion.identity);
		copy.transform.SetParent(obstaclesContainer);
		copy.SetActive(true);
		Destroy(copy, lifetime);
		obstacles.Add(copy);
	}

	public void RemoveAll() {
		for (int i = 0; i < obstacles.Count; i++) {
			if (obstacles[i] != null) {
				Destroy(obstacles[i]);
			}
		}
		obstacles.Clear();
	}

	public void FinishGame() {
		CancelInvoke("PlaceObstacle");
	}
}
