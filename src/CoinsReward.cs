/*
 * Spawns a burst of coin prefabs around the character's screen position, one every 1/SpawnRate
 * seconds, each starting its own UI position tween and being destroyed after 1.5 seconds.
 */
using System.Collections;
using UnityEngine;

public class CoinsReward : MonoBehaviour
{
    [Header("Game Objects")] public GameObject Character;
    public Camera GameCamera;
    public RectTransform Target;

    [Header("Coins")] public GameObject CoinPrefab;
    public float SpawnRadius;
    public float SpawnRate;
    public int CoinsAmmount = 10;

    [ContextMenu("Test")]
    public void StartRewards()
    {
        StartCoroutine(SpawnRewards());

    }

    public IEnumerator SpawnRewards()
    {
        Vector2 center = RectTransformUtility.WorldToScreenPoint(GameCamera, Character.transform.position);
        center.y *= -1;

        for (int i = 0; i < CoinsAmmount; i++)
        {
            // Coins land within SpawnRadius of the centre; with SpawnRate 10 and 10 coins, the
            // coroutine waits 0.1 s after each one, about one second in all.
            Vector2 position = center + (Random.insideUnitCircle * SpawnRadius);
            var coin = Instantiate(CoinPrefab, transform);
            coin.GetComponent<RectTransform>().anchoredPosition = position;
            coin.GetComponent<UIPositionTween>().From = position;
            coin.GetComponent<UIPositionTween>().PlayTween(false);

            Destroy(coin, 1.5f);
            yield return new WaitForSeconds(1f / SpawnRate);
        }
    }
}
