/*
 * The camera only ever moves upward, following the target whenever it climbs above the camera's
 * height. Two background layers are then placed at scaled copies of the camera height to give
 * parallax. A one-off sky sprite is destroyed once it scrolls below the screen. Two space sprites
 * leapfrog each other: whichever leaves the bottom is moved to sit on top of the other, so the
 * backdrop never ends.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public Transform background;
    public Transform sky;
    public Transform spacePart1;
    public Transform spacePart2;
    public Transform backgroundContainer;
    public float backgroundSpeed;
    public float parallaxSpeed;

    private Vector2 screenPosition;

    void LateUpdate()
    {
        if (this.target.position.y > this.transform.position.y)
        {
            this.transform.position = new Vector3(this.transform.position.x, this.target.position.y, this.transform.position.z);
        }

        // Layer height is camera height times its speed, e.g. camera y 10 and backgroundSpeed 0.5
        // put the background at y 5.
        this.background.position = new Vector3(this.background.position.x, this.transform.position.y * this.backgroundSpeed, this.background.position.z);
        this.backgroundContainer.position = new Vector3(this.backgroundContainer.position.x, this.transform.position.y * this.parallaxSpeed, this.backgroundContainer.position.z);

        if (this.sky)
        {
            // The point tested is the sprite position plus half its rendered height, so the sky
            // goes only when that upper point falls below screen y 0.
            this.screenPosition = Camera.main.WorldToScreenPoint(new Vector2(this.sky.position.x, this.sky.position.y + this.sky.GetComponent<SpriteRenderer>().bounds.size.y / 2));

            if (this.screenPosition.y < 0)
            {
                Destroy(this.sky.gameObject);
            }
        }

        // Reposition space backgrounds
        this.screenPosition = Camera.main.WorldToScreenPoint(new Vector2(this.spacePart1.position.x, this.spacePart1.position.y + this.spacePart1.GetComponent<SpriteRenderer>().bounds.size.y / 2));

        if (this.screenPosition.y < 0)
        {
            // Part 1 is stacked one full sprite height above part 2 so the two tile without a gap,
            // e.g. part 2 at y 10 with height 8 puts part 1 at y 18.
            this.spacePart1.position = new Vector3(this.spacePart1.position.x, this.spacePart2.position.y + this.spacePart2.GetComponent<SpriteRenderer>().bounds.size.y);
        }

        this.screenPosition = Camera.main.WorldToScreenPoint(new Vector2(this.spacePart2.position.x, this.spacePart2.position.y + this.spacePart2.GetComponent<SpriteRenderer>().bounds.size.y / 2));

        if (this.screenPosition.y < 0)
        {
            this.spacePart2.position = new Vector3(this.spacePart2.position.x, this.spacePart1.position.y + this.spacePart1.GetComponent<SpriteRenderer>().bounds.size.y);
        }
    }
}
