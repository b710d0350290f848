/*
 * Runs after each frame's updates and moves the camera and background vertically to follow the
 * character, scaling by speed factors and keeping each at or above a per-level minimum.
 */
using UnityEngine;

public class CameraFollowCharacter : MonoBehaviour
{
    public int offSetYCharacter;
    public int offSetYBackground;
    public Transform character;
    public Transform background;
    public float backgroundMovementSpeed;
    public float levelMovementSpeed;
    public Vector2[] limitPositionY;

    void LateUpdate()
    {
        int level = character.GetComponent<Character>().level;

        // Level 1 reads element 0. Its x is the camera's minimum and its y the background's.
        // Example: y 2, offset 3, speed 0.5 gives 2.5 unless the limit is higher.
        transform.position = new Vector3(transform.position.x, Mathf.Max((character.position.y + offSetYCharacter) * levelMovementSpeed, limitPositionY[level-1].x), transform.position.z);
        
        background.position = new Vector3(background.position.x, Mathf.Max((character.position.y + offSetYBackground) * backgroundMovementSpeed, limitPositionY[level-1].y), background.position.z);
    }
}
