/*
 * Gives this object's SpriteRenderer a random sprite from backgrounds, at Start and on each
 * ChangeBackground call.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    public Sprite[] backgrounds;

    void Start()
    {
        ChangeBackground();
    }

    public void ChangeBackground()
    {
        GetComponent<SpriteRenderer>().sprite = backgrounds[
            UnityEngine.Random.Range(0, backgrounds.Length)];
    }
}
