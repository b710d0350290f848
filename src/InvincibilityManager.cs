/*
 * Drives the player's invincibility overlay. Starting the timer shows it fully opaque. After 10
 * seconds it fades out four times in a chain of tweens, each 0.5 s after a 0.2 s delay, and is
 * then hidden, at about 12.8 s.
 */
using UnityEngine;

public class InvincibilityManager : MonoBehaviour
{
    public GameObject invincibilityPlayer;
    int invincibilityTimes;

    public void startInvincibilityTimer()
    {
        // Stopping running tweens and pending invokes and resetting the count lets a new pickup
        // restart the full 10-second wait, even in the middle of a fade.
        iTween.Stop(gameObject);
        invincibilityTimes = 0;
        invincibilityPlayer.SetActive(true);
        invincibilityPlayer.GetComponent<SpriteRenderer>().color = Color.white;
        CancelInvoke();
        Invoke("blinkInvincibility", 10);
    }

    void blinkInvincibility()
    {
        if (invincibilityTimes < 4)
        {
            // The oncomplete callback calls this method again, so each fade starts the next until
            // the count reaches 4 and the overlay is switched off.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", .5f, "delay", .2f, "onupdatetarget", gameObject, "onupdate", "updateInvincibility", "easetype", iTween.EaseType.easeInExpo, "oncomplete", "blinkInvincibility", "oncompletetarget", gameObject));
            invincibilityTimes++;
        }
        else
        {
            invincibilityPlayer.SetActive(false);
        }
    }

    void updateInvincibility(float newValue)
    {
        invincibilityPlayer.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, newValue);
    }
}
