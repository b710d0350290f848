/*
 * Each late frame, pushes every Rigidbody2D within radius 1 with a constant force of 10, at right
 * angles to the line toward the centre, so the bodies swirl around it.
 */
using UnityEngine;

public class Whirpool : MonoBehaviour
{
    void LateUpdate()
    {
        Collider2D[] collider = Physics2D.OverlapCircleAll(transform.position, 1);

        foreach (Collider2D carObject in collider)
        {
            Vector3 dir = transform.position - carObject.gameObject.transform.position;
            Vector3 perp = new Vector3(-dir.y, dir.x, dir.z).normalized;

            Debug.DrawRay(carObject.gameObject.transform.position, perp);

            if (carObject.GetComponent<Rigidbody2D>())
                carObject.GetComponent<Rigidbody2D>().AddForce(perp * 10f);
        }

    }
}
