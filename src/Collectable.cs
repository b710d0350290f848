/*
 * Removes its own object as soon as any trigger contact begins.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{

    void OnTriggerEnter2D(Collider2D collision)
    {
        Destroy(gameObject);
    }
}
