/*
 * Flies the character with two rockets under arrow-key control. Each rocket pushes the body
 * opposite its own local x axis at the rocket's position, so uneven thrust also turns the body.
 * Pressing a key gives a one-off StartRocketForce impulse if the collider touches the Platform
 * layer, and the rocket then pushes every frame while the key is held. All input and thrust stop
 * once GManager's fuel reaches zero. Presses and releases start and stop fuel drain in GManager,
 * and touching the Killers layer hides the character, plays the explosion and asks GManager for a
 * delayed reset.
 */
using UnityEngine;

public class JetMan : MonoBehaviour {

    public GameObject Character;
    public ParticleSystem Explosion;
    public float StartRocketForce;
    public float RocketForce;
    public Transform LeftRocket;
    public Transform RightRocket;

    private Collider2D _col;
    private Rigidbody2D _rb2d;

    private bool _leftRocketActive;
    private bool _rightRocketActive;

    // Use this for initialization
    void Start () {
        _rb2d = GetComponent<Rigidbody2D>();
        _col = GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update () {

        if (GManager._instance.CurrentFuel > 0)
        {
            if (_leftRocketActive)
            {
                PushLeftRocket();
            }

            if (_rightRocketActive)
            {
                PushRightRocket();
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                StartLeftRocket();
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                StartRightRocket();
            }

            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                StopLeftRocket();
            }
            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                StopRightRocket();
            }
        }
        
    }

    public void StartLeftRocket()
    {
        // The kick-off impulse applies only on the ground; in the air, pressing a key just turns
        // on continuous thrust.
        if (_col.IsTouchingLayers(LayerMask.GetMask("Platform")))
        {
            Debug.DrawRay(LeftRocket.position, LeftRocket.localToWorldMatrix.GetColumn(0), Color.magenta);
            // GetColumn(0) is the rocket's world-space x axis; negating it pushes the body the
            // other way, like exhaust.
            _rb2d.AddForceAtPosition(LeftRocket.localToWorldMatrix.GetColumn(0) * StartRocketForce * -1, LeftRocket.position, ForceMode2D.Impulse);
        }

        _leftRocketActive = true;
        GManager._instance.StartToConsumeFuel();
    }

    public void StartRightRocket()
    {
        if (_col.IsTouchingLayers(LayerMask.GetMask("Platform")))
        {
            Debug.DrawRay(RightRocket.position, RightRocket.localToWorldMatrix.GetColumn(0), Color.magenta);
            _rb2d.AddForceAtPosition(RightRocket.localToWorldMatrix.GetColumn(0) * StartRocketForce * -1, RightRocket.position, ForceMode2D.Impulse);
        }

        _rightRocketActive = true;
        GManager._instance.StartToConsumeFuel();
    }

    public void StopLeftRocket()
    {
        _leftRocketActive = false;
        GManager._instance.StopToConsumeFuel();
    }

    public void StopRightRocket()
    {
        _rightRocketActive = false;
        GManager._instance.StopToConsumeFuel();
    }

    public void PushLeftRocket()
    {
        Debug.DrawRay(LeftRocket.position, LeftRocket.localToWorldMatrix.GetColumn(0), Color.magenta);
        // Applied as an impulse once per Update, scaled by the frame time so RocketForce is the
        // thrust per second at any frame rate.
        _rb2d.AddForceAtPosition(LeftRocket.localToWorldMatrix.GetColumn(0) * RocketForce * Time.deltaTime * -1, LeftRocket.position, ForceMode2D.Impulse);
    }

    public void PushRightRocket()
    {
        Debug.DrawRay(RightRocket.position, RightRocket.localToWorldMatrix.GetColumn(0), Color.magenta);
        _rb2d.AddForceAtPosition(RightRocket.localToWorldMatrix.GetColumn(0) * RocketForce * Time.deltaTime * -1, RightRocket.position, ForceMode2D.Impulse);
    }

    public void KillPlayer()
    {
        Character.SetActive(false);
        Explosion.Play();

        // Clearing the flags keeps thrust from carrying over into the respawn.
        _rightRocketActive = false;
        _leftRocketActive = false;

        GManager._instance.ResetGame();

    }

    public void ResetPlayer()
    {
        // Only reactivates the visual; DoResetGame has already moved the transform before calling
        // this.
        Character.SetActive(true);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {

        // Checks every current contact of this collider, not only the body in this collision.
        if (_col.IsTouchingLayers(LayerMask.GetMask("Killers")))
        {
            KillPlayer();
        }
    }
}
