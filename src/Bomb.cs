using UnityEngine;

public class Bomb : MonoBehaviour {

    public float speed = 30f;
    public int dir = 1;

    void FixedUpdate()
    {
        // Only x is set, so the bomb keeps falling under gravity while it rolls.
        GetComponent<Rigidbody2D>().velocity = new Vector2(speed * dir, GetComponent<Rigidbody2D>().velocity.y);
    }

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (otherCollider.gameObject.name == "Limit")
        {
            dir *= -1;
        }
    }
}
