/*
 * Drives the player character through three levels: it takes on-screen button and space-key input,
 * moves the Rigidbody2D, and handles ladders, jumps, the two power-up modes (pato and elly),
 * deaths from bombs and minions, level changes and the score. The Press/Release buttons set
 * accelHor and accelVer, ControlMovement in Update ramps these into horizontal and vertical,
 * FixedUpdate turns horizontal into velocity, and LadderClimb uses vertical. Much of the flow is
 * timed with Invoke, InvokeRepeating and iTween callbacks. A death runs OnCollisionEnter2D (or a
 * timeout in Timer), then FallCharacter, reduceLife and RestartCharacter. A win runs
 * OnTriggerStay2D, then UpCharacterToNewLevel, PrepareNewLevel, FinishPrepareNewLevel and
 * RestartCharacter. The integer level (1 to 3) picks the per-level containers by index level - 1,
 * the spawner at "Level{level}/Virus" and the score bucket.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Character : MonoBehaviour
{
    /// <summary>
    /// Horizontal speed at full input: ControlCharacter multiplies horizontal (clamped to -1..1) by
    /// this value, so the character moves at up to 60 units per second.
    /// </summary>
    private float maximumSpeed = 60f;

    private Animator anim;
    private Rigidbody2D rigidBody;

    /// <summary>
    /// Ramped input values kept in [-1, 1] by ControlMovement; horizontal drives walking and
    /// vertical drives ladder climbing.
    /// </summary>
    private float horizontal;
    private float vertical;
    /// <summary>
    /// Ramp rates set by the on-screen buttons: -5, 5 or 0 when released.
    /// </summary>
    private float accelHor;
    private float accelVer;
    private bool facingRight = false;
    /// <summary>
    /// Non-null only while climbing; LadderClimb snaps the character to this object's x and takes
    /// over its velocity.
    /// </summary>
    private GameObject ladder;

    /// <summary>
    /// Cleared by ExitLadder and restored 0.7 s later by UnblockLadder, so the character is not put
    /// back on the ladder while it is still inside the ladder trigger.
    /// </summary>
    private bool canLadder = false;
    private bool canJump = false;

    private bool grounded;
    private bool win;
    /// <summary>
    /// When false, ControlCharacter leaves the velocity alone; it is false while climbing, during
    /// an elly bomb hit and after a timeout.
    /// </summary>
    private bool moveCheck = true;
    private bool laddering;
    private bool upLadder;

    public GameObject mainCamera;
    public Transform[] minionsContainer;
    public Transform[] bombsContainer;
    public Transform groundCheck;
    public LayerMask whatIsBottom;
    public LayerMask whatIsGround;
    public LayerMask whatIsTop;

    public GameObject pato;
    public GameObject elly;

    private Vector3 lastPosition;

    /// <summary>
    /// Radius of the OverlapCircle at groundCheck that decides grounded each physics step.
    /// </summary>
    private float groundRad = 0.1f;
    /// <summary>
    /// Upward forces passed to AddForce: jumpForce for a normal jump and jumpPatoForce for the
    /// automatic jumps in pato mode.
    /// </summary>
    private float jumpForce = 4500f;
    private float jumpPatoForce = 5500f;

    /// <summary>
    /// At most one mode is true at a time; each Activate method clears the other mode first.
    /// </summary>
    private bool patoMode = false;
    private bool ellyMode = false;

    public GameObject live1;
    public GameObject live2;
    public GameObject live3;

    public Text scoreLabel;
    public Text timerText;

    public Vector2 initialPosition;

    /// <summary>
    /// Points are kept per level, so a death resets only the current level's points; the label
    /// shows the sum of all three.
    /// </summary>
    private int scoreLevel1;
    private int scoreLevel2;
    private int scoreLevel3;

    private int lives;

    public GameObject level1;
    public GameObject level2;
    public GameObject level3;

    /// <summary>
    /// Runs from 1 to 3 and is used as level - 1 to index minionsContainer and bombsContainer.
    /// </summary>
    [HideInInspector]
    public int level;

    public GameObject arrows;
    private int touch_left;
    private int touch_right;
    
    private bool collisionLadder;

    /// <summary>
    /// Counts sprite toggles during the post-respawn blink; BlinkCharacter stops at 8.
    /// </summary>
    private int num_blinks;

    /// <summary>
    /// While true, ControlCharacter ignores input, so the character cannot move during the blink.
    /// </summary>
    private bool blinking;

    public GameObject SoundsManager;
    public AudioClip jumpAudio;
    public AudioClip fallAudio;
    public AudioClip looseAudio;
    public AudioClip jumpPatoAudio;
    public AudioClip walkEllyAudio;
    public AudioClip falseBombAudio;
    public AudioClip ellyPowerUp;
    public AudioClip patoPowerUp;
    public AudioClip nextLevelAudio;
    public AudioClip winAudio;
    public AudioClip resetAudio;
    public AudioClip music1;
    public AudioClip music2;
   
    public GameObject dollEffect;

    public Toggle toggleShowAgain;
    public Text toggleShowAgainLabel;

    public GameObject tutorial;

    /// <summary>
    /// Seconds per level. totalTime counts down from it and is reset to it by RestartCharacter.
    /// </summary>
    public int TIME = 180;
    private int totalTime;

    // Start is called before the first frame update
    void Start()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        lives = 3;                             //Inicializamos el numero de vidas totales
        scoreLevel1 = 0;                        //Inicializamos el numero de monedas recogidas en 0
        scoreLevel2 = 0;                        //Inicializamos el numero de monedas recogidas en 0
        scoreLevel3 = 0;                        //Inicializamos el numero de monedas recogidas en 0
        num_blinks = 0;                       //Inicializamos el numero de parpadeos en 0
        blinking = false;                     //Pocoyo no esta parpadeando cuando iniciamos el juego
        level = 1;
        patoMode = false;
        ellyMode = false;
        facingRight = true;
        canJump = true;
        canLadder = true;
        collisionLadder = false;
        moveCheck = true;

        rigidBody = GetComponent<Rigidbody2D>();         //Obtenemos el componente Rigidbody de Pocoyo
        anim = GetComponent<Animator>();                 //Obtenemos el componente Animator de Pocoyo
        
        // Spawns the character at initialPosition; RestartCharacter and PrepareNewLevel return to
        // the same point.
        gameObject.transform.position = new Vector2(initialPosition.x, initialPosition.y);

        totalTime = TIME;

        // The spawner is found by hierarchy path, for example "Level1/Virus" when level is 1.
        GameObject virus = GameObject.Find("Level"+level+"/Virus");

        touch_left = -1;
        touch_right = -1;

        // The timer text is written once here before any tick; with TIME 180 it shows 180 / 60 = 3
        // and 180 % 60 = 0, formatted "03:00".
        int minutes = totalTime / 60;
        int seconds = totalTime % 60;

        timerText.text = minutes.ToString("00") + ":" + seconds.ToString("00"); 

        // PlayerPrefs.GetInt returns 0 for a key that was never saved, so the tutorial shows on
        // first play. The countdown and the bomb spawner start here only when the tutorial is
        // skipped; otherwise HideTutorial starts them.
        if (PlayerPrefs.GetInt("tutorialVirusKong")==0) {
            tutorial.SetActive(true);
        }
        else {
            InvokeRepeating("Timer", 0, 1);
            virus.GetComponent<Virus>().StartSpawn();
        }

        // Fills the "do not show again" toggle label with the text that Translate returns for this
        // key.
        toggleShowAgainLabel.text = Translate.instance.GetParameter("DO_NOT_SHOW_AGAIN");
        
    }

    /// <summary>
    /// Works only while the tutorial is visible, so a second call cannot start a second Timer
    /// repetition or a second StartSpawn.
    /// </summary>
    public void HideTutorial() {
        if (tutorial.activeSelf) {
            tutorial.SetActive(false);
            
            // Saving 1 makes Start skip the tutorial in later sessions.
            if (toggleShowAgain.isOn) {
                PlayerPrefs.SetInt("tutorialVirusKong", 1);
            }

            InvokeRepeating("Timer", 0, 1);

            GameObject virus = GameObject.Find("Level" + level + "/Virus");
            virus.GetComponent<Virus>().StartSpawn();

        }
    }

    /// <summary>
    /// Runs once per second through InvokeRepeating. It shows the remaining time and then
    /// decrements it, so with 125 seconds left it shows "02:05" and leaves 124. When the count
    /// reaches 0 the player loses a life just as in a collision.
    /// </summary>
    private void Timer() {
        int minutes = totalTime / 60;
        int seconds = totalTime % 60;

        timerText.text = minutes.ToString("00")+":"+seconds.ToString("00");
        if (totalTime == 0)
        {
            // CancelInvoke with no argument stops every pending Invoke on this component,
            // including this Timer, JumpPato and the power-up checks. FallCharacter must therefore
            // be scheduled after it or it would be cancelled too.
            CancelInvoke();
            Invoke("FallCharacter", 1.5f);
            for (int i = 0; i < minionsContainer[level - 1].childCount; i++)                  //Recorremos todos los minions
            {
                // Freezes every minion of the current level by turning off its physics simulation;
                // RestartCharacter turns it back on.
                minionsContainer[level - 1].GetChild(i).GetComponent<Rigidbody2D>().simulated = false; //Desactivamos todos los minions
            }
            moveCheck = false;      
            StopAllBombs();
        }
        else {
            totalTime--;
        }
    }

    void FixedUpdate()
    {
        ControlCharacter();
    }

    /// <summary>
    /// Handles hits from objects tagged bomb or minion. A bomb hit in elly mode only stops the
    /// player for a second and removes the bomb; every other hit starts the death sequence.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)  //Detectamos cuando se topa Pocoyo con algun minion y le hacemos desaparecer(caer)
    {
        if (coll.gameObject.tag == "bomb" || coll.gameObject.tag == "minion")
        {
            if (coll.gameObject.tag == "bomb") {
                // Passing true includes inactive children, so any child objects of the bomb that
                // were hidden become active on impact.
                Transform[] Children = coll.gameObject.GetComponentsInChildren<Transform>(true);
                foreach (Transform child in Children)
                    child.gameObject.SetActive(true);

                // In elly mode the bomb does no harm: it is hidden and frozen, input is blocked
                // and elly's animation pauses until UnblockElly runs 1 s later.
                if (ellyMode)
                {
                    SoundsManager.GetComponent<Sounds>().PlayAudio(falseBombAudio, false);
                    coll.gameObject.GetComponent<Rigidbody2D>().simulated = false;
                    coll.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                    moveCheck = false;
                    elly.GetComponent<Animator>().enabled = false;
                    Invoke("UnblockElly", 1f);
                    return;
                }
            } 
            
            // Death path: ladder and jump are blocked, all pending Invokes (Timer included) are
            // cancelled, bombs stop, any running iTween on the character is stopped and both
            // bodies leave the physics simulation.
            ladder = null;
            canLadder = false;
            canJump = false;
            CancelInvoke();
            StopAllBombs();
            iTween.Stop(gameObject);
            rigidBody.simulated = false;
            coll.gameObject.GetComponent<Rigidbody2D>().simulated = false;

            if (coll.gameObject.tag == "bomb")
            {
                ContactPoint2D contact = coll.contacts[0];
                // A positive x scale means facing right, because changeDirection flips the scale
                // together with facingRight and restarts leave it positive. This flips the
                // character when it faces away from the contact point, so the explosion animation
                // faces the bomb.
                if((transform.localScale.x < 0 && transform.localPosition.x < contact.point.x) || (transform.localScale.x > 0 && transform.localPosition.x > contact.point.x)) {
                    Vector3 newLocalScale = transform.localScale;
                    newLocalScale.x *= -1;
                    transform.localScale = newLocalScale;
                }
                
                coll.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                if (patoMode)
                {
                    pato.GetComponent<Animator>().SetBool("Jump", false);
                    pato.GetComponent<Animator>().SetBool("Explosion", true);
                }
                else
                {
                    anim.enabled = true;
                    anim.SetBool("Bomb", true);
                }
            }
            else
            {
                // Minion hit: pato mode plays pato's game-over animation and normal mode plays the
                // base death animation. In elly mode no death animation is set, although the fall
                // still follows.
                if (patoMode) {
                    pato.GetComponent<Animator>().SetBool("Jump", false);
                    pato.GetComponent<Animator>().SetBool("GameOver", true);
                }
                else if (!ellyMode)
                {
                    anim.enabled = true;
                    anim.SetBool("Die", true);
                }

            }

            SoundsManager.GetComponent<Sounds>().PlayAudio(looseAudio, false);
            // FallCharacter starts 1.5 s later, giving the death animation time to play.
            Invoke("FallCharacter", 1.5f);

            for (int i = 0; i < minionsContainer[level - 1].childCount; i++)                  //Recorremos todos los minions
            {
                minionsContainer[level - 1].GetChild(i).GetComponent<Rigidbody2D>().simulated = false; //Desactivamos todos los minions
            }
        }
    }

    /// <summary>
    /// Restores input and elly's animation after a harmless bomb hit. It then destroys each
    /// bombsContainer entry whose first child has its SpriteRenderer disabled, which is how the
    /// collision above left the bomb it hid.
    /// </summary>
    private void UnblockElly() {
        moveCheck = true;
        elly.GetComponent<Animator>().enabled = true;
        for (int i = 0; i < bombsContainer[level-1].transform.childCount; i++)
        {
            print(bombsContainer[level - 1].transform.GetChild(i).transform.GetChild(0).gameObject);
            if (!bombsContainer[level - 1].transform.GetChild(i).transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled)
            {
                Destroy(bombsContainer[level - 1].transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Runs every physics step while overlapping a trigger. Mounting a ladder needs grounded or
    /// pato mode, a nonzero vertical input and canLadder. Setting ladder here hands control to
    /// LadderClimb.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (grounded || patoMode)
        {
            if (other.gameObject.name == "Ladder")
            {
                collisionLadder = true;
                if (vertical < 0 || vertical > 0)
                {
                    if (canLadder)
                    {
                        laddering = true;
                        canJump = false;
                        ladder = other.gameObject;
                        moveCheck = false;
                        anim.SetBool("Up", true);
                    }
                }
            }
        }
        // The win flag makes the prize count only once per level, even though this method fires on
        // every step of the overlap.
        if (!win)
        {
            if (other.gameObject.name == "Prize")                          //Si Pocoyo coge el premio
            {
                // Both power-up helpers are removed and every pending Invoke is cancelled, which
                // stops the countdown so totalTime stays at the seconds that were left.
                RemovePato();
                RemoveElly();
                CancelInvoke();
                StopAllBombs();
                win = true;
                if (level == 1)
                {
                    anim.SetBool("WinDoll",true);
                    dollEffect.GetComponent<RectTransform>().anchoredPosition = new Vector2(-22, 262);
                }
                else if (level == 2) {
                    anim.SetBool("WinDuck",true);
                    dollEffect.GetComponent<RectTransform>().anchoredPosition = new Vector2(121, 247);
                }
                else
                {
                    anim.SetBool("WinCup",true);
                    dollEffect.GetComponent<RectTransform>().anchoredPosition = new Vector2(121, 247);
                }
                SoundsManager.GetComponent<Sounds>().PlayAudio(winAudio, false);
                dollEffect.SetActive(true);

                other.gameObject.SetActive(false);

                GetComponent<Animator>().SetFloat("Speed", 0f);         //Detenemos la animacion de andar
                // The prize is worth 100 plus one point per remaining second; with 95 seconds left
                // the level gains 195. The time bonus is added right away, since the Invoke only
                // runs UpCharacterToNewLevel 3 s later.
                increasePoints(100);
                Invoke("UpCharacterToNewLevel", 3f);
                increasePoints(totalTime);
            }
        }
    }

    /// <summary>
    /// Called 3 s after the prize. Levels 1 and 2 advance to the next level. After level 3 a bonus
    /// of 100 per remaining life is added (2 lives give 200) and the game ends.
    /// </summary>
    private void UpCharacterToNewLevel()
    {
        dollEffect.SetActive(false);
        if (level < 3)
        {
            level++;
            level2.SetActive(true);
            level3.SetActive(true);
            anim.SetBool("WinDoll", false);
            anim.SetBool("WinDuck", false);
            anim.SetBool("WinCup", false);
            // A Static body lets the iTween in PrepareNewLevel move the character without gravity
            // or collisions; RestartCharacter sets it back to Dynamic.
            gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            Vector3 localScale = transform.localScale;
            if (localScale.x < 0)
            {
                localScale.x *= -1;
                transform.localScale = localScale;
            }
            PrepareNewLevel();
            // Calling Timer directly shows the remaining time that the prize froze, and it also
            // decrements that value. The full TIME is restored only when RestartCharacter runs
            // after the transition.
            Timer();
        }
        else {
            increasePoints(lives*100);
            FinishGame();
        }

    }

    /// <summary>
    /// Runs the level transition. It hides the character, slides the level containers over 2 s so
    /// the new level's container ends at y 0, and moves the character back to initialPosition.
    /// FinishPrepareNewLevel runs when that move completes.
    /// </summary>
    private void PrepareNewLevel() {
        GetComponent<SpriteRenderer>().enabled = false;
        pato.GetComponent<Animator>().enabled = false;
        pato.GetComponent<Animator>().enabled = true;
        if (level == 2)
        {
            // Level 2 is reached from level 1, so all three containers move. The else branch only
            // runs for level 3, where level1 was already deactivated in the previous transition.
            iTween.MoveTo(level1, iTween.Hash("y", -405, "islocal", false, "time", 2f, "easetype", iTween.EaseType.easeOutQuad));
            iTween.MoveTo(level2, iTween.Hash("y", 0, "islocal", false, "time", 2f, "easetype", iTween.EaseType.easeOutQuad));
            iTween.MoveTo(level3, iTween.Hash("y", 405, "islocal", false, "time", 2f, "easetype", iTween.EaseType.easeOutQuad));
        }
        else
        {
            iTween.MoveTo(level2, iTween.Hash("y", -405, "islocal", false, "time", 2f, "easetype", iTween.EaseType.easeOutQuad));
            iTween.MoveTo(level3, iTween.Hash("y", 0, "islocal", false, "time", 2f, "easetype", iTween.EaseType.easeOutQuad));
        }
        iTween.MoveTo(gameObject, iTween.Hash("x", initialPosition.x, "y", initialPosition.y, "islocal", false, "time", 2f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "FinishPrepareNewLevel", "oncompletetarget", gameObject));
        if (level == 2)
        {
            SoundsManager.GetComponent<Sounds>().PlayAudio(nextLevelAudio, false);
            SoundsManager.GetComponent<Sounds>().StopMusic();
            SoundsManager.GetComponent<Sounds>().PlayMusic(music2);
        }else if (level == 3) {
            SoundsManager.GetComponent<Sounds>().PlayAudio(nextLevelAudio, false);
            SoundsManager.GetComponent<Sounds>().StopMusic();
            SoundsManager.GetComponent<Sounds>().PlayMusic(music1);
        }
    }

    /// <summary>
    /// Deactivates the container of the level just left, then RestartCharacter brings the character
    /// back, restarts the spawner and restarts the countdown for the new level.
    /// </summary>
    private void FinishPrepareNewLevel() {
        if (level == 2)
        {
            level1.SetActive(false);
        }
        else
        {
            level2.SetActive(false);
        }
        RestartCharacter();

    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.name == "Ladder")
        {
           ExitLadder();
        }
    }

    /// <summary>
    /// Leaves the ladder and restores walking and jumping. canLadder stays false for 0.7 s so
    /// OnTriggerStay2D does not put the character straight back on the same ladder.
    /// </summary>
    private void ExitLadder() {
        collisionLadder = false;
        ladder = null;
        laddering = false;
        canJump = true;
        canLadder = false;
        anim.enabled = true;
        moveCheck = true;
        // ActivatePato and ActivateElly accept this call because the helper's "Up" animator flag
        // is still true, so they must run before that flag is cleared. Calling them restarts the
        // helper mode, including pato's automatic jumps that LadderClimb cancelled. The 50
        // power-up points are added only when the helper object was inactive, so re-entering a
        // mode here gives no points.
        if (patoMode)
        {
            ActivatePato();
            pato.GetComponent<Animator>().SetBool("Up", false);
        }
        else if (ellyMode)
        {
            ActivateElly();
            elly.GetComponent<Animator>().SetBool("Up", false);
        }
        else
        {
            anim.SetBool("Up", false);
        }
        Invoke("UnblockLadder", 0.7f);
    }

    /// <summary>
    /// Picking up a power-up hides the pickup object so it cannot be collected again. PowerUp1
    /// starts elly mode and PowerUp2 starts pato mode.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "PowerUp1")
        {
            collision.gameObject.SetActive(false);
            ActivateElly();
        }
        else if (collision.gameObject.name == "PowerUp2")
        {
            collision.gameObject.SetActive(false);
            ActivatePato();
        }
    }

    /// <summary>
    /// Mirrors the sprite by negating the x scale and keeps facingRight in step with its sign.
    /// </summary>
    void changeDirection()
    {
        facingRight = !facingRight;          //Para poder volvernos hacia la otra direccion si avanzamos hacia atras
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }

    /// <summary>
    /// Keyboard jump. Space makes a normal jump only when grounded, allowed and not in pato mode,
    /// and on a ladder the same key leaves the ladder.
    /// </summary>
    private void Jump()
    {
        if (grounded && Input.GetKeyDown(KeyCode.Space) && canJump && !patoMode)
        {
            doJump();
        }
        if (laddering && Input.GetKeyDown(KeyCode.Space))
        {
            ExitLadder();
        }
    }

    /// <summary>
    /// canJump stays false for 0.6 s until RemoveJump runs, which stops repeated jumps while the
    /// character is still near the ground.
    /// </summary>
    private void doJump() {
        SoundsManager.GetComponent<Sounds>().PlayAudio(jumpAudio, false);
        anim.SetBool("Jump", true);
        rigidBody.AddForce(new Vector2(0f, jumpForce));
        canJump = false;
        Invoke("RemoveJump", 0.6f);
    }

    /// <summary>
    /// Called every 1.1 s while pato mode is active, so pato jumps on its own; the jump animation
    /// flag is cleared 0.1 s later by ResetJumpPato.
    /// </summary>
    private void JumpPato()
    {
        SoundsManager.GetComponent<Sounds>().PlayAudio(jumpPatoAudio, false);
        rigidBody.AddForce(new Vector2(0f, jumpPatoForce));
        pato.GetComponent<Animator>().SetBool("Jump",true);
        Invoke("ResetJumpPato", 0.1f);
    }

    private void ResetJumpPato() {
        pato.GetComponent<Animator>().SetBool("Jump", false);
    }

    /// <summary>
    /// Toggles the three sprites every 0.2 s. After 8 toggles (1.6 s) it stops; 8 is even, so the
    /// sprites end in the visibility they had when blinking began.
    /// </summary>
    private void BlinkCharacter()
    {
        if (GetComponent<SpriteRenderer>().enabled)
        {
            GetComponent<SpriteRenderer>().enabled = false;
            pato.GetComponent<SpriteRenderer>().enabled = false;
            elly.GetComponent<SpriteRenderer>().enabled = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().enabled = true;
            pato.GetComponent<SpriteRenderer>().enabled = true;
            elly.GetComponent<SpriteRenderer>().enabled = true;
        }
        num_blinks++;
        if (num_blinks == 8)
        {                                                 
            CancelInvoke("BlinkCharacter");                       //Detenemos el parpadeo de Pocoyo
            blinking = false;                              //Pocoyo no esta parpadeando
        }
    }

    /// <summary>
    /// Waits the given delay and then starts the blink repetition. Only the character string that
    /// RestartCharacter passes sets blinking, which is what blocks movement during the blink.
    /// </summary>
    IEnumerator StartBlinkCharacter(string character,float delay)
    {
        yield return new WaitForSeconds(delay);
        if (character == "pocoyo")
        {                         //Si la persona que debe parpadear es Pocoyo
            blinking = true;                                //Pocoyo esta parpadeando
        }
        num_blinks = 0;                                   //Inicializamos a 0 la variable num_blinks
        InvokeRepeating("BlinkCharacter", 0.2f, 0.2f);    //Invocamos a intervalos la funcion de parpadeo
    }

    /// <summary>
    /// Starts pato mode when pato is inactive (a new pickup) or when pato is climbing (leaving a
    /// ladder). It ends elly mode, hides the base sprite and starts the automatic jumps. Only on
    /// level 1 is a time limit scheduled: after 7 s the check runs every second and ends the mode
    /// once the character is off a ladder.
    /// </summary>
    private void ActivatePato()
    {
        if (!pato.gameObject.activeSelf || pato.GetComponent<Animator>().GetBool("Up")) {
            DeactivateElly();
            ellyMode = false;
            elly.SetActive(false);
            if (!pato.gameObject.activeSelf)
                increasePoints(50);
            patoMode = true;
            GetComponent<SpriteRenderer>().enabled = false;
            pato.SetActive(true);
            InvokeRepeating("JumpPato", 0.2f, 1.1f);
            SoundsManager.GetComponent<Sounds>().PlayAudio(patoPowerUp, false);
            if (level == 1)
            {
                InvokeRepeating("CheckDeactivatePato", 7, 1);
            }
        }
        
    }

    
    /// <summary>
    /// Starts elly mode under the same two conditions as ActivatePato. It turns off collisions
    /// between the character and every minion of the current level, so minions pass through. The
    /// mode is checked for expiry after 7 s and then every second.
    /// </summary>
    private void ActivateElly() {
        if (!elly.gameObject.activeSelf || elly.GetComponent<Animator>().GetBool("Up"))
        {
            if (!elly.gameObject.activeSelf)
            {
                SoundsManager.GetComponent<Sounds>().PlayAudio(ellyPowerUp, false);
                increasePoints(50);
            }
            DeactivatePato();
            patoMode = false;
            pato.SetActive(false);
            ellyMode = true;
            GetComponent<SpriteRenderer>().enabled = false;
            elly.SetActive(true);
            for (int i = 0; i < minionsContainer[level - 1].childCount; i++)                  //Recorremos todos los minions
            {
                Physics2D.IgnoreCollision(minionsContainer[level - 1].GetChild(i).gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>());
            }
            InvokeRepeating("CheckDeactivateElly", 7, 1);
        }
    }

    /// <summary>
    /// Expiry is postponed while climbing, so the mode never ends in the middle of a ladder.
    /// </summary>
    private void CheckDeactivateElly() {
        if (!laddering)
        {
            DeactivateElly();
        } 
    }

    private void CheckDeactivatePato()
    {
        if (!laddering)
        {
            DeactivatePato();
        }
    }

    /// <summary>
    /// Ends pato mode by stopping the expiry check and the automatic jumps and setting the "Remove"
    /// animator flag. The pato GameObject itself stays active here.
    /// </summary>
    private void DeactivatePato() {
        CancelInvoke("CheckDeactivatePato");
        patoMode = false;
        pato.GetComponent<Animator>().SetBool("Remove", true);
        pato.GetComponent<Animator>().SetBool("Jump", false);
        CancelInvoke("JumpPato");
    }

    /// <summary>
    /// Ends elly mode and turns minion collisions on again, undoing the IgnoreCollision calls in
    /// ActivateElly for the current level's minions.
    /// </summary>
    private void DeactivateElly() {
        CancelInvoke("CheckDeactivateElly");
        ellyMode = false;
        elly.GetComponent<Animator>().SetBool("Remove", true);
        for (int i = 0; i < minionsContainer[level - 1].childCount; i++)                  //Recorremos todos los minions
        {
            Physics2D.IgnoreCollision(minionsContainer[level - 1].GetChild(i).gameObject.GetComponent<Collider2D>(), GetComponent<Collider2D>(), false);
        }
    }

    /// <summary>
    /// Deactivates the elly object and puts the base character back in view with its animator
    /// parameters reset to idle.
    /// </summary>
    public void RemoveElly() {
        elly.SetActive(false);
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<Animator>().SetBool("Up", false);
        GetComponent<Animator>().SetBool("Jump", false);
        GetComponent<Animator>().SetBool("Bomb", false);
        GetComponent<Animator>().SetFloat("Speed", 0f);

    }
    /// <summary>
    /// Deactivates the pato object and resets the base character the same way as RemoveElly.
    /// </summary>
    public void RemovePato()
    {
        pato.SetActive(false);
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<Animator>().SetBool("Up", false);
        GetComponent<Animator>().SetBool("Jump", false);
        GetComponent<Animator>().SetBool("Bomb", false);
        GetComponent<Animator>().SetFloat("Speed", 0f);
    }

    private void RemoveJump()
    {
            anim.SetBool("Jump", false);
            canJump = true;
    }

    /// <summary>
    /// ControlMovement must run first so that Jump and LadderClimb see this frame's ramped input.
    /// </summary>
    private void Update()
    {
        ControlMovement();
        Jump();
        LadderClimb();
    }

    /// <summary>
    /// On-screen jump button. It uses the same conditions as the keyboard jump, and on a ladder it
    /// leaves the ladder.
    /// </summary>
    public void PressJumpButton(){
        if (grounded && canJump && !patoMode){
            doJump();
        }
        if (laddering){
            ExitLadder();
        }
    }

    public void PressLeftButton(){
        accelHor = -5f;
    }

    public void PressRightButton(){
        accelHor = 5f;
    }

    public void PressUpButton(){
        accelVer = 5f;
    }

    public void PressDownButton(){
        accelVer = -5f;
    }

    public void ReleaseHorizontalButton(){
        accelHor = 0f;
    }

    public void ReleaseVerticalButton(){
        accelVer = 0f;
    }

    /// <summary>
    /// Runs in FixedUpdate. Ground contact is refreshed every step even when movement is blocked;
    /// only the horizontal velocity is replaced, so gravity and jumps keep their vertical speed.
    /// </summary>
    private void ControlCharacter()
    {
        grounded = Physics2D.OverlapCircle(groundCheck.position, groundRad, whatIsGround);        //Comprobamos a cada momento si esta en el suelo
        if (moveCheck && !win && !blinking){             //Si posibilitamos el movimiento, el jugador no ha ganado la fase y Pocoyo no esta parpadeando
            rigidBody.velocity = new Vector2(horizontal * maximumSpeed, rigidBody.velocity.y);  //Actualizamos la velocidad de Pocoyo modificando el eje horizontal
            if (ellyMode)
            {
                // In elly mode the walk speed drives elly's animator, since the base sprite is
                // hidden in that mode.
                elly.GetComponent<Animator>().SetFloat("Speed", Mathf.Abs(horizontal));
            }
            else {
                anim.SetFloat("Speed", Mathf.Abs(horizontal));
            }
            
            if (horizontal > 0 && !facingRight)             //Nos permite volvernos si nos movemos hacia atras
                changeDirection();
            else if (horizontal < 0 && facingRight)         //Nos permite volvernos si nos movemos hacia atras
                changeDirection();
        }
    }

    /// <summary>
    /// Ramps input toward full value instead of jumping to it. At accelHor 5 and 0.02 s frames,
    /// horizontal grows by 0.1 per frame and reaches 1 after about 10 frames. Releasing a button
    /// drops the value to 0 at once.
    /// </summary>
    private void ControlMovement() {
        if (accelHor == 0)
            horizontal = 0;
        else
            horizontal += accelHor * Time.deltaTime;

        if (accelVer == 0)
            vertical = 0;
        else
            vertical += accelVer * Time.deltaTime;

        // Clamps both values to [-1, 1], so speed never exceeds maximumSpeed and climbing never
        // exceeds 35 units per second.
        horizontal = Mathf.Min(1, Mathf.Max(horizontal, -1));
        vertical = Mathf.Min(1, Mathf.Max(vertical, -1));
    }

    /// <summary>
    /// Highlights one of the four arrows children in black and the rest in white. Indices 0 and 1
    /// take effect only off a ladder, and 2 and 3 only while climbing.
    /// </summary>
    private void activateArrow(int index){
        
        if ((laddering && index>1) || (!laddering && index<2)){
            for (int i = 0; i < 4; i++){
                arrows.transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>().color = Color.white;
            }
            arrows.transform.GetChild(index).gameObject.GetComponent<SpriteRenderer>().color = Color.black;
        }

    }

    /// <summary>
    /// While ladder is set, the character is centred on the ladder's x. Its velocity is replaced by
    /// a vertical climb of 35 times vertical, and the body is made kinematic so gravity does not
    /// pull it down.
    /// </summary>
    private void LadderClimb()
    {
        if (ladder)          //Si Pocoyo esta en la escalera
        {
            transform.position = new Vector3(ladder.transform.position.x, transform.position.y, 0f);              //Hacemos que Pocoyo se sitúe justo en medio de la escalera
            
            rigidBody.velocity = Vector2.zero;                                                      //Ajustamos a 0 la velocidad de Pocoyo en x e y
            float climbSpeed = 35f * vertical;
            rigidBody.velocity = new Vector2(rigidBody.velocity.x, climbSpeed);
            rigidBody.isKinematic = true;                                                           //Hacemos que no le afecte la gravedad a Pocoyo cuando esta en la escalera
            anim.SetFloat("Speed", 0);
            elly.GetComponent<Animator>().SetFloat("Speed", 0f);
            // Cancelled on every frame on the ladder, so pato stops jumping while climbing;
            // ExitLadder restarts the jumps through ActivatePato.
            CancelInvoke("JumpPato");
            if (patoMode)
            {
                pato.GetComponent<Animator>().SetBool("Up", true);
            }
            else if (ellyMode)
            {
                elly.GetComponent<Animator>().SetBool("Up", true);
            }

            // With no vertical input the active animator is disabled, which freezes the climb
            // pose; it is enabled again as soon as the character moves.
            if (climbSpeed == 0)
            {
                if (patoMode)
                {
                    pato.GetComponent<Animator>().enabled = false;
                }
                else if (ellyMode)
                {
                    elly.GetComponent<Animator>().enabled = false;
                }
                else
                {
                    anim.enabled = false;
                }
            }
            else
            {
                if (patoMode)
                {
                    pato.GetComponent<Animator>().enabled = true;
                }
                else if (ellyMode)
                {
                    elly.GetComponent<Animator>().enabled = true;
                }
                else
                {
                    anim.enabled = true;
                }
            }
        }
        else
        {                                               //Si no esta en la escalera
            // Once ladder is cleared by ExitLadder or by a death, gravity is restored by switching
            // the body back from kinematic.
            if (rigidBody.isKinematic)                  //Si Pocoyo ha salido de la escalera, volvemos a aplicar gravedad
            {
                rigidBody.isKinematic = false;          //Para que le afecte la gravedad y caiga
            }
        }
    }
    
    private void UnblockLadder() {
        canLadder = true;
    }

    /// <summary>
    /// Stops the current level's spawner and freezes each spawned bomb by disabling its Bomb script
    /// and physics. The loop starts at index 1, so the container's first child is not changed, and
    /// entries whose first child has no Rigidbody2D are skipped.
    /// </summary>
    private void StopAllBombs() {
        GameObject virus = GameObject.Find("Level" + level + "/Virus");
        virus.GetComponent<Virus>().StopSpawnBombs();
        for (int j = 1; j < bombsContainer[level - 1].transform.childCount; j++)
        {
            if (bombsContainer[level - 1].transform.GetChild(j).transform.GetChild(0).GetComponent<Rigidbody2D>())
            {
                bombsContainer[level - 1].transform.GetChild(j).transform.GetChild(0).GetComponent<Bomb>().enabled = false;
                bombsContainer[level - 1].transform.GetChild(j).transform.GetChild(0).GetComponent<Rigidbody2D>().simulated = false;
            }
        }
    }

    /// <summary>
    /// Plays the fall sound, raises the character 40 units over 0.7 s and then drops it to world y
    /// -170 in FinishFallCharacter. The life is taken right away rather than when the animation
    /// ends.
    /// </summary>
    private void FallCharacter()
    {
        SoundsManager.GetComponent<Sounds>().PlayAudio(fallAudio, false);
        iTween.MoveTo(gameObject, iTween.Hash("y", transform.position.y + 40, "islocal", true, "time", 0.7f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "FinishFallCharacter", "oncompletetarget",gameObject));
        reduceLife();
    }

    private void FinishFallCharacter() {
        iTween.MoveTo(gameObject, iTween.Hash("y", -170, "islocal", false, "time", 2.5f, "easetype", iTween.EaseType.easeOutQuad));
    }

    /// <summary>
    /// With lives left, the current level's points are reset and a restart is scheduled 2.5 s
    /// later. That is before the 0.7 s rise plus 2.5 s drop has finished, and RestartCharacter
    /// stops that tween. increasePoints(0) only refreshes the score label.
    /// </summary>
    private void reduceLife()
    {
        lives--;
        if(lives == 0){
            FinishGame();
        }else{
            Invoke("RestartCharacter",2.5f);
            if (level == 1)
            {
                scoreLevel1 = 0;
            }
            else if (level == 2)
            {
                scoreLevel2 = 0;
            }
            else if (level == 3)
            {
                scoreLevel3 = 0;
            }
            increasePoints(0);
        }
        
        showLives();                                              //Mostramos la cantidad de vidas
    }

    /// <summary>
    /// Resets the character for a new attempt or a new level. It restarts the spawner, physics,
    /// flags, modes and the full countdown, puts the character back at initialPosition facing
    /// right, starts the blink, destroys the spawned bombs and wakes the minions.
    /// </summary>
    private void RestartCharacter()                 //El jugador ha muerto y debe reiniciar 
    {
        SoundsManager.GetComponent<Sounds>().PlayAudio(resetAudio, false);
        GameObject virus = GameObject.Find("Level" + level + "/Virus");
        virus.GetComponent<Virus>().StartSpawn();
        gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<Animator>().enabled = true;
        // Setting inactive before the reset and active after it clears the object's running state.
        // StartCoroutine has to come after SetActive(true), because Unity cannot start a coroutine
        // on an inactive GameObject.
        gameObject.SetActive(false);
        anim.SetBool("Bomb", false);
        anim.SetBool("Die", false);
        DeactivateElly();
        DeactivatePato();
        patoMode = false;
        ellyMode = false;
        facingRight = true;
        canJump = true;
        canLadder = true;
        moveCheck = true;
        win = false;
        rigidBody.simulated = true;                      //Cambiamos a true para que el Modo Kinematic funcione con escaleras y se active las fisicas cuando salte
        facingRight = true;
        pato.SetActive(false);
        elly.SetActive(false);
        totalTime = TIME;
        InvokeRepeating("Timer", 0, 1);
        Vector3 localScale = transform.localScale;
        if (localScale.x < 0)
        {
            localScale.x *= -1;
            transform.localScale = localScale;
        }

        // Stops any iTween still moving the character, such as the fall drop, so it cannot pull
        // the character away from the spawn point.
        iTween.Stop(gameObject);
        gameObject.transform.position = new Vector2(initialPosition.x, initialPosition.y);
        
        gameObject.SetActive(true);
        mainCamera.GetComponent<CameraFollowCharacter>().enabled = true;
        StartCoroutine(StartBlinkCharacter("pocoyo", 0f));

        // Starts at index 1 like StopAllBombs, so the first child of the bomb container is kept.
        for (int j = 1; j < bombsContainer[level - 1].transform.childCount; j++)    //Recorremos todas las bombas
        {
            Destroy(bombsContainer[level - 1].transform.GetChild(j).gameObject);  //Eliminamos todas las bombas
        }
        for (int i = 0; i < minionsContainer[level - 1].childCount; i++)                         //Recorremos todos los minions
        {
            minionsContainer[level - 1].GetChild(i).GetComponent<Rigidbody2D>().simulated = true;   //Activamos los minions
        }
    }

    /// <summary>
    /// Shows one icon per remaining life; with 2 lives live1 and live2 are shown and live3 is
    /// hidden.
    /// </summary>
    private void showLives()
    {                                        //Mostramos la cantidad de vidas
        live1.SetActive(lives >= 1);                                   //Si no hay ninguna vida, no se mostrara ningun icono de vida
        live2.SetActive(lives >= 2);                                   //Si hay 2 vidas, mostraremos un total de 2 iconos de vidas
        live3.SetActive(lives >= 3);                                  //Si hay 3 vidas, mostraremos un total de 3 iconos de vidas
    }

    /// <summary>
    /// Adds to the current level's bucket and shows the total of all three buckets. For example,
    /// 120 on level 1 plus 60 on level 2 shows 180.
    /// </summary>
    public void increasePoints(int value){
        if (level == 1)
        {
            scoreLevel1 += value;
        }
        else if (level == 2)
        {
            scoreLevel2 += value;
        }
        else if (level == 3)
        {
            scoreLevel3 += value;
        }
        scoreLabel.text = (scoreLevel1+scoreLevel2+scoreLevel3).ToString();
    }

    /// <summary>
    /// Saves the total as the last score and raises the stored best when the total is higher; an
    /// unset best reads as 0. The GameOver scene is loaded additively, so the current scene stays
    /// loaded beneath it.
    /// </summary>
    private void FinishGame() {
        Screen.orientation = ScreenOrientation.Portrait;
        PlayerPrefs.SetInt("LastScoreGame3", scoreLevel1+scoreLevel2+scoreLevel3);
        if (scoreLevel1 + scoreLevel2 + scoreLevel3 > PlayerPrefs.GetInt("MaxScoreGame3"))
        {
            PlayerPrefs.SetInt("MaxScoreGame3", scoreLevel1 + scoreLevel2 + scoreLevel3);
        }
        SoundsManager.GetComponent<Sounds>().StopMusic();
        SceneManager.LoadScene("GameOver", LoadSceneMode.Additive);
    }
}
