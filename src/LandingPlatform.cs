/*
 * Judges landings on one platform. Touching down with an impulse along the contact normal above
 * GManager's MaxCollisionImpulse kills the player, while a softer first touch reports a landing
 * and marks the platform current. While a body stays in the trigger, the sprite shows Error
 * whenever its speed times mass exceeds the same limit, and Normal otherwise.
 */
using UnityEngine;

public class LandingPlatform : MonoBehaviour {

    public GameObject SuccessTrigger;
    public GameObject ErrorTrigger;
    public GameObject SpeedDetector;

    public Sprite Normal;
    public Sprite Error;
    private bool _isCurrent;

    [HideInInspector]
    public int PlatformNumber;

    private SpriteRenderer _spr;

    public bool IsCurrent
    {
        get
        {
            return _isCurrent;
        }

        set
        {
            _isCurrent = value;
        }
    }

    // Use this for initialization
    void Start () {
        _spr = GetComponent<SpriteRenderer>();
        ShowNormalSprite();
        IsCurrentChanged();

    }

    void IsCurrentChanged()
    {
        if (_isCurrent)
        {
            SpeedDetector.SetActive(false);
        }
    }
	
    public void ShowErrorSprite()
    {
        _spr.sprite = Error;
    }

    public void ShowNormalSprite()
    {
        _spr.sprite = Normal;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // With a limit of 3, speed 2 and mass 2 give 4, so the error sprite shows.
        float colImpulse = other.GetComponent<Rigidbody2D>().velocity.magnitude * other.GetComponent<Rigidbody2D>().mass;

        ShowNormalSprite();
        if (GManager._instance.MaxCollisionImpulse < colImpulse)
            ShowErrorSprite();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        ShowNormalSprite();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        float dot = Vector2.Dot(collision.contacts[0].normal, collision.relativeVelocity) * collision.otherRigidbody.mass;

        if (dot > GManager._instance.MaxCollisionImpulse)
        {
            collision.contacts[0].collider.gameObject.GetComponent<JetMan>().KillPlayer();
        } else
        {
            // _isCurrent keeps later bounces on the same platform from counting as more landings
            // or raising the combo.
            if (!_isCurrent)
            {
                GManager._instance.LandingSuccess(PlatformNumber);
                _isCurrent = true;
                SpeedDetector.SetActive(false);
            } 
        }
    }

}
