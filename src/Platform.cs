/*
 * Handles a body landing on a platform. The body's upward speed is chosen by which item is active:
 * a fake breakable platform, boots, cannon, roberto, rocket, superPocoyo, boots already worn, or a
 * plain jump that may also collect invincibility. Delayed Invoke and iTween callbacks then finish
 * each item's animation and restore the player. isTweening marks a platform as busy so Update will
 * not destroy it when it scrolls off the bottom; each sequence ends by clearing the flag or by
 * destroying the platform and asking the PlatformManager for a new one. Mobile platforms also
 * bounce sideways between the screen edges.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    public GameObject boots;
    public GameObject playerBoots;
    public GameObject cannon;
    public GameObject player;
    public GameObject pocoyoInWindow;
    public GameObject pocoyoInsideRocket;
    public GameObject rocket;
    public GameObject roberto;
    public GameObject robertoHeart;
    public GameObject robertoInsidePlayer;
    public GameObject superPocoyo;
    public GameObject superPocoyoInsidePocoyo;
    public GameObject superPocoyoCape;
    public GameObject invincibility;
    public GameObject invincibilityPlayer;
    public GameObject invincibilityManager;
    public PlatformManager manager;
    public GameObject LeftPieceBlock;
    public GameObject RightPieceBlock;

    /// <summary>
    /// The landing body and its velocity are kept in fields so that delayed callbacks such as
    /// ShootPlayer and TakeOffRocket can launch it later.
    /// </summary>
    Rigidbody2D rigidBody;
    Vector2 velocity;
    public Sprite cannon_on;
    public Sprite cannon_off;
    bool isTweening;
    /// <summary>
    /// Upward launch speeds per item, from a plain jump of 10 up to superPocoyo at 50; each
    /// replaces only the y part of the incoming velocity.
    /// </summary>
    public float jumpForce = 10f;
    float bootsForce = 20f;
    float cannonForce = 30f;
    float robertoForce = 40f;
    float rocketForce = 45f;
    float superPocoyoForce = 50f;
    Vector3 screenPoint;
    float posX;

    public GameObject SoundsManager;
    public AudioClip bubbleAudio;
    public AudioClip cannonAudio;
    public AudioClip falsePlatformAudio;
    public AudioClip robertoAudio;
    public AudioClip rocketAudio;
    public AudioClip shoesAudio;
    public AudioClip jumpAudio;
    public AudioClip superPocoyoAudio;
    public AudioClip itemFallAudio;

    public ParticleSystem particlesMovement;
    public ParticleSystem particlesRoberto;
    public ParticleSystem particlesCannon;
    public ParticleSystem particlesRocket;

    [HideInInspector] public bool isMobile;

    void Awake()
    {
        this.isMobile = false;
        this.isTweening = false;
        // World-space top-right corner of the screen, read once; its x and its negation serve as
        // the right and left limits for sideways motion.
        this.screenPoint = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        // Sideways step per frame; Update flips its sign at each screen edge.
        this.posX = 0.01f;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {

        // Only contacts with a non-positive relative y velocity, the landing case, are handled;
        // any other contact changes nothing here.
        if (collision.relativeVelocity.y <= 0)
        {
            this.player.GetComponent<Player>().ChangeToUpSprite();

            // rigidBody is overwritten on every landing. If the collider has no Rigidbody2D,
            // nothing more happens, although the sprite change above has already run.
            this.rigidBody = collision.collider.GetComponent<Rigidbody2D>();

            if (this.rigidBody != null)
            {
                this.velocity = this.rigidBody.velocity;

                this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.jumpAudio, false);

                // A hidden sprite marks the fake platform that PlatformManager builds with only
                // its BreakableBlock shown. velocity.y is left as it arrived, so this landing
                // gives no jump. The isTweening guard keeps a second contact from restarting the
                // break.
                if (!this.GetComponent<SpriteRenderer>().enabled)
                {
                    if (!this.isTweening)
                    {
                        this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.falsePlatformAudio, false);

                        // break the platform apart and let it fall
                        iTween.Stop(this.gameObject);
                        iTween.RotateAdd(this.LeftPieceBlock, iTween.Hash("z", -80, "time", .3f, "delay", .05f, "easetype", iTween.EaseType.easeOutBack));
                        iTween.RotateAdd(this.RightPieceBlock, iTween.Hash("z", 80, "time", .3f, "delay", .05f, "easetype", iTween.EaseType.easeOutBack));
                        // The platform drops over 4 s, after which FinishFallBreakablePlatform
                        // replaces it. isTweening stops Update from destroying it before then.
                        iTween.MoveTo(this.gameObject, iTween.Hash("y", this.gameObject.transform.position.y - 10, "islocal", true, "time", 4f, "easetype", iTween.EaseType.linear, "delay", .1f, "oncomplete", "FinishFallBreakablePlatform", "oncompletetarget", this.gameObject));

                        this.isTweening = true;
                    }
                }
                else if (this.boots.activeSelf && !this.playerBoots.activeSelf)
                {
                    // Boots are on the platform and not yet worn. CancelInvoke clears pending
                    // callbacks on this platform before new ones are queued. The boots stay on the
                    // player for 5 s, TakeOffBoots drops them, and FinishTakeOffBoots clears
                    // isTweening 0.3 s after that.
                    this.CancelInvoke();
                    this.particlesMovement.Play();

                    iTween.Stop(this.gameObject);
                    this.boots.SetActive(false);
                    iTween.Stop(this.playerBoots);
                    this.velocity.y = this.bootsForce;
                    this.playerBoots.transform.localPosition = new Vector2(.074f, -.81f);
                    this.playerBoots.SetActive(true);

                    this.Invoke("TakeOffBoots", 5f);

                    this.isTweening = true;

                    this.player.GetComponent<Player>().SetImmune(4.5f);

                    this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.shoesAudio, false);

                    this.Invoke("StopMovementParticles", .3f);
                    this.particlesMovement.Play();
                }
                else if (this.cannon.activeSelf && this.cannon.GetComponent<SpriteRenderer>().sprite == this.cannon_off)
                {
                    // Do not move the player or the cannon
                    iTween.Stop(this.gameObject);
                    iTween.Stop(this.playerBoots);

                    // Place the player in the cannon and hide it
                    this.player.transform.localPosition = new Vector3(this.cannon.transform.position.x, this.cannon.transform.position.y + .2f);
                    this.cannon.GetComponent<SpriteRenderer>().sortingOrder = 1;
                    this.cannon.GetComponent<SpriteRenderer>().sprite = this.cannon_on;
                    this.player.gameObject.SetActive(false);

                    // The cannon sequence is timed from here: particles start at 0.3 s, the shot
                    // comes at 0.6 s, and the 3 s spin ends in FinishRotate, which destroys this
                    // platform.
                    this.Invoke("PlayCannonParticles", .3f);

                    // Call ShootPlayer after 0.6 seconds
                    this.Invoke("ShootPlayer", 0.6f);
                    iTween.RotateAdd(this.player, iTween.Hash("z", 360, "time", 3f, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "FinishRotate", "oncompletetarget", this.gameObject));

                    this.player.GetComponent<Player>().SetImmune(2.5f);
                    this.isTweening = true;
                }
                else if (this.roberto.activeSelf)
                {
                    // Roberto rides on the player for 0.8 s with robertoForce applied at once.
                    // TakeRoberto then drops him and clears isTweening.
                    this.particlesMovement.Play();

                    iTween.Stop(this.gameObject);
                    iTween.Stop(this.robertoInsidePlayer);

                    this.roberto.gameObject.SetActive(false);
                    this.robertoInsidePlayer.transform.localPosition = new Vector2(0f, .8f);
                    this.robertoInsidePlayer.gameObject.SetActive(true);
                    this.isTweening = true;
                    this.velocity.y = this.robertoForce;

                    this.Invoke("TakeRoberto", 0.8f);

                    iTween.MoveTo(this.robertoHeart, iTween.Hash("y", .2f, "islocal", true, "loopType", iTween.LoopType.loop, "time", 0.1f));

                    this.player.GetComponent<Player>().SetImmune(2.5f);

                    this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.robertoAudio, false);
                }
                else if (this.rocket.activeSelf)
                {
                    // No new y is set in this branch; the player is hidden while the platform
                    // shakes for 1 s, and the launch happens in TakeOffRocket.
                    this.particlesMovement.Play();

                    iTween.Stop(this.gameObject);
                    iTween.Stop(this.pocoyoInsideRocket);

                    this.pocoyoInsideRocket.gameObject.transform.localPosition = new Vector2(0f, -.4f);
                    this.player.gameObject.SetActive(false);
                    this.player.transform.localPosition = new Vector3(this.rocket.transform.position.x, this.rocket.transform.position.y);

                    this.pocoyoInWindow.SetActive(true);

                    iTween.ShakePosition(this.gameObject, iTween.Hash("y", 0.1f, "delay", 0.1f, "time", 1f, "oncomplete", "TakeOffRocket", "oncompletetarget", this.gameObject));
                    this.isTweening = true;

                    this.player.GetComponent<Player>().SetImmune(3.5f);

                    this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.rocketAudio, false);

                    this.particlesRocket.Play();
                }
                else if (this.superPocoyo.activeSelf)
                {
                    // The player sprite is swapped for the superPocoyo one and the launch at
                    // superPocoyoForce is immediate; TakeSuperPocoyo restores the sprite 1.5 s
                    // later.
                    this.particlesMovement.Play();

                    iTween.Stop(this.gameObject);

                    this.superPocoyo.SetActive(false);
                    this.player.GetComponent<SpriteRenderer>().enabled = false;
                    this.superPocoyoInsidePocoyo.SetActive(true);
                    this.velocity.y = this.superPocoyoForce;
                    iTween.MoveTo(this.superPocoyoCape, iTween.Hash("y", -.25f, "islocal", true, "loopType", iTween.LoopType.loop, "time", 0.1f));

                    this.Invoke("TakeSuperPocoyo", 1.5f);

                    this.isTweening = true;
                    this.player.GetComponent<Player>().SetImmune(4f);

                    this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.superPocoyoAudio, false);
                }
                else if (this.playerBoots.activeSelf)
                {
                    // Boots worn from an earlier platform give the boots force on every landing
                    // until they are removed. Stop followed by Play restarts the particles from
                    // the beginning.
                    this.velocity.y = this.bootsForce;

                    this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.shoesAudio, false);

                    this.Invoke("StopMovementParticles", .2f);

                    this.particlesMovement.Stop();
                    this.particlesMovement.Play();
                }
                else
                {
                    // The bubble is used up on the landing that collects it, and the jump is still
                    // the plain jumpForce.
                    if (this.invincibility.activeSelf)
                    {
                        this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.bubbleAudio, false);
                        this.invincibilityPlayer.SetActive(true);
                        this.invincibilityManager.GetComponent<InvincibilityManager>().startInvincibilityTimer();
                        this.invincibility.SetActive(false);
                    }

                    this.velocity.y = this.jumpForce;
                }

                // Each handled branch ends here by writing the chosen velocity. For the cannon and
                // the rocket, the later callbacks write it again with their own force.
                this.rigidBody.velocity = this.velocity;
            }
        }
    }

    void FinishRotate()
    {
        // End of the cannon sequence: the spin is reset, a replacement platform is requested, and
        // this one is destroyed.
        this.player.transform.localRotation = Quaternion.identity;
        this.particlesMovement.Stop();
        this.manager.CreatePlatform();
        Destroy(this.gameObject);
    }

    void FinishFallBreakablePlatform()
    {
        this.manager.CreatePlatform();
        Destroy(this.gameObject);
    }

    void ShootPlayer()
    {
        this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.cannonAudio, false);

        // The stored landing velocity is reused with only y replaced by cannonForce, after the
        // player is made active again.
        this.player.gameObject.SetActive(true);
        this.velocity.y = this.cannonForce;

        this.rigidBody.velocity = this.velocity;

        this.cannon.GetComponent<SpriteRenderer>().sprite = this.cannon_off;

        this.particlesMovement.Play();
        this.Invoke("StopMovementParticles", .8f);
    }

    void TakeOffRocket()
    {
        this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.itemFallAudio, false);

        this.player.gameObject.SetActive(true);
        // The player object comes back but its sprite stays hidden, so only the pocoyoInsideRocket
        // figure shows during the climb; FallRocket shows the player sprite again 1 s later.
        this.player.GetComponent<SpriteRenderer>().enabled = false;
        this.rocket.gameObject.SetActive(false);
        this.pocoyoInsideRocket.gameObject.SetActive(true);
        this.velocity.y = this.rocketForce;

        this.rigidBody.velocity = this.velocity;

        this.Invoke("FallRocket", 1f);

        this.particlesMovement.Stop();
    }

    void PlayCannonParticles()
    {
        this.particlesCannon.Play();
    }

    void StopMovementParticles()
    {
        this.particlesMovement.Stop();
    }

    void TakeOffBoots()
    {
        this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.itemFallAudio, false);

        // The boots slide 15 local units down over 5 s, but FinishTakeOffBoots deactivates them
        // after only 0.3 s.
        iTween.MoveTo(this.playerBoots, iTween.Hash("y", -15, "islocal", true, "time", 5f, "easetype", iTween.EaseType.easeOutQuad));
        this.Invoke("FinishTakeOffBoots", .3f);

        this.particlesMovement.Stop();
    }

    void FinishTakeOffBoots()
    {
        this.playerBoots.SetActive(false);
        this.isTweening = false;
    }

    void TakeRoberto()
    {
        this.particlesMovement.Stop();

        this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.itemFallAudio, false);

        iTween.MoveTo(this.robertoInsidePlayer, iTween.Hash("y", -15, "islocal", true, "time", 5f, "easetype", iTween.EaseType.easeOutQuad));
        // With isTweening false, Update may destroy this platform once it leaves the screen.
        this.isTweening = false;
    }

    void TakeSuperPocoyo()
    {
        this.superPocoyo.SetActive(false);
        this.player.GetComponent<SpriteRenderer>().enabled = true;
        this.superPocoyoInsidePocoyo.SetActive(false);

        this.particlesMovement.Stop();
        this.isTweening = false;
    }

    void FallRocket()
    {
        this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.itemFallAudio, false);

        iTween.MoveTo(this.pocoyoInsideRocket, iTween.Hash("y", -15, "islocal", true, "time", 5f, "easetype", iTween.EaseType.easeOutQuad));
        this.player.GetComponent<SpriteRenderer>().enabled = true;
        this.isTweening = false;
    }

    void Update()
    {
        // The test point is the platform position plus half its sprite height. When it drops below
        // screen y 0 and no sequence is running, a new platform is requested before this one is
        // destroyed, so the number of platforms stays the same. The return skips moving an object
        // already marked for destruction.
        var screenPosition = Camera.main.WorldToScreenPoint(new Vector2(this.transform.position.x, this.transform.position.y + this.GetComponent<SpriteRenderer>().bounds.size.y / 2));
        // Remove platform if out of bounds
        if (screenPosition.y < 0 && !this.isTweening)
        {
            this.manager.CreatePlatform();
            Destroy(this.gameObject);
            return;
        }

        // Change X position
        if (this.isMobile)
        {
            // Half the sprite width is taken off each limit so the platform turns at its edge:
            // with screenPoint.x 3 and width 2, it turns at x -2 or 2. It moves 0.01 per frame,
            // whatever the frame time.
            if (this.transform.position.x <= -screenPoint.x + this.GetComponent<SpriteRenderer>().bounds.size.x / 2)
            {
                this.posX = -1f * this.posX;
            }
            else if (this.transform.position.x >= screenPoint.x - this.GetComponent<SpriteRenderer>().bounds.size.x / 2)
            {
                this.posX = -1f * this.posX;
            }
            this.transform.position = new Vector2(this.transform.position.x + posX, this.transform.position.y);
        }
    }
}
