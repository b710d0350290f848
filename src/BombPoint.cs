/*
 * Gives 20 points through the Character component when the object named Pocoyo enters this
 * trigger.
 */
using UnityEngine;

public class BombPoint : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (otherCollider.gameObject.name == "Pocoyo")
        {
            GameObject pocoyo = GameObject.Find("Pocoyo");
            pocoyo.GetComponent<Character>().increasePoints(20);
        }
    }
}
