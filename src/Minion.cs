/*
 * Walks a minion left and right at a fixed speed of 25 and holds it still while the tutorial
 * object is active. It turns around at any trigger named "Limit", and it may also turn at random
 * on a two-second timer.
 */
using UnityEngine;

public class Minion : MonoBehaviour {

    private int timer = 2;
    private int dir;
    private float actualSpeed;
    private int counter = 0;
    public GameObject tutorial;

    // Use this for initialization
    void Start () {
        dir = 1;
        actualSpeed = 25f;
        this.InvokeRepeating("ChangePosition", timer, timer);
        // Turns off collisions between this collider and each child of the same parent, so minions
        // pass through their siblings.
        for(int i = 0; i < this.transform.parent.transform.childCount; i++)
        {
            Physics2D.IgnoreCollision(this.transform.parent.transform.GetChild(i).gameObject.GetComponent<Collider2D>(), gameObject.GetComponent<Collider2D>(), true);
        }
        counter = 0;
    }

    void ChangePosition()
    {
        counter += 1;
        
        // Range(0, 5) returns 0 to 4, so each tick has a 1 in 5 chance to turn, and only once
        // three ticks (six seconds) have passed since the last turn.
        if (Random.Range(0, 5) == 0 && counter >= 3)
        {
            dir *= -1;
            counter = 0;
        }
    }

    void FixedUpdate()
    {
        if (!tutorial.activeSelf)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(actualSpeed * dir, GetComponent<Rigidbody2D>().velocity.y);
        }
    }

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (otherCollider.gameObject.name == "Limit")
        {
            dir *= -1;
            counter = 0;
        }
    }
    
}
