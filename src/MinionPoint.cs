/*
 * Gives 10 points to the Character on the object named Pocoyo each time it enters this trigger.
 */
using UnityEngine;

public class MinionPoint : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (otherCollider.gameObject.name == "Pocoyo")
        {
            GameObject character = GameObject.Find("Pocoyo");
            character.GetComponent<Character>().increasePoints(10);
        }
    }
}
