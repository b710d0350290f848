/*
 * Builds the endless column of platforms. Start freezes the player as Static, lays the first
 * platform plus numberOfPlatforms more, then shows the tutorial or runs a countdown that makes the
 * player Dynamic. CreatePlatform is also called by each Platform that leaves the screen. Each call
 * moves spawnPosition up, places one platform at a random x, and uses counters to decide when to
 * add an alien, a power-up item or invincibility. The chance of mobile and breakable platforms
 * grows with the player's height.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformManager : MonoBehaviour
{
    public GameObject platformPrefab;
    public GameObject alienPrefab;
    public Transform platformsContainer;
    public Transform aliensContainer;
    public int numberOfPlatforms;
    public Sprite[] platformSprites;
    /// <summary>
    /// Running cursor: each platform is placed relative to the previous one, so y only grows during
    /// a run.
    /// </summary>
    private Vector3 spawnPosition;
    private Vector3 screenPoint;
    private int platformsPowerUpCounter;
    private int enemyAlienCounter;
    private int invincibilityCounter;
    /// <summary>
    /// Set false after an item platform lifts spawnPosition. That platform gets no fake companion,
    /// and the next call skips its random gap and sets the flag true again.
    /// </summary>
    private bool canPlaceBreakableBlock;
    /// <summary>
    /// Platform counts between extras: a power-up is tried after more than 20 platforms, an alien
    /// after 35 and invincibility after 25.
    /// </summary>
    int powerUpDistance = 20;
    int enemyAlienDistance = 35;
    int invincibilityDistance = 25;
    int secondsToStart;
    public Text countDownLabel;
    public GameObject player;
    private float randomValue;
    float minY = 0.5f;
    float maxY = 1.5f;

    public GameObject SoundsManager;
    public AudioClip countdownAudio;

    public GameObject tutorial;
    public Toggle toggleShowAgain;
    public Text toggleShowAgainLabel;

    void Start()
    {
        // The player stays frozen until the countdown reaches zero.
        this.player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        this.secondsToStart = 3;
        this.platformsPowerUpCounter = 0;
        this.enemyAlienCounter = 0;
        this.canPlaceBreakableBlock = true;
        this.spawnPosition = new Vector3(0, -3);
        this.screenPoint = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        CreateInitialPlatform();
        for (int i = 0; i < this.numberOfPlatforms; i++)
        {
            CreatePlatform();
        }

        this.countDownLabel.text = "3";
        // GetInt returns 0 for a missing key, so the tutorial shows until "do not show again" has
        // stored 1.
        if (PlayerPrefs.GetInt("tutorialPocoJump") == 0)
        {
            this.tutorial.SetActive(true);
        }
        else
        {
            // One direct call makes 3 appear and sound at once. Repeats each second then show 2
            // and 1, and on the fourth call the label is cleared and the player is released.
            this.CountDown();
            this.InvokeRepeating("CountDown", 1, 1);
        }

        this.toggleShowAgainLabel.text = Translate.instance.GetParameter("DO_NOT_SHOW_AGAIN");
    }

    public void HideTutorial()
    {
        // The activeSelf check keeps a second call from starting a second countdown.
        if (this.tutorial.activeSelf)
        {
            this.tutorial.SetActive(false);

            if (this.toggleShowAgain.isOn)
            {
                PlayerPrefs.SetInt("tutorialPocoJump", 1);
            }

            this.CountDown();
            this.InvokeRepeating("CountDown", 1, 1);
        }
    }

    void CountDown()
    {
        this.SoundsManager.GetComponent<Sounds>().PlayAudio(this.countdownAudio, false);

        this.countDownLabel.text = this.secondsToStart.ToString();

        if (this.secondsToStart == 0)
        {
            this.countDownLabel.text = string.Empty;
            this.CancelInvoke("CountDown");
            this.player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        }
        else
        {
            this.secondsToStart--;
        }
    }

        void CreateInitialPlatform()
    {
        // The first platform sits at the fixed start (0, -3), has no parent, and advances no
        // counters.
        var platform = Instantiate(platformPrefab, this.spawnPosition, Quaternion.identity);
        platform.SetActive(true);
        Sprite randomSprite = this.platformSprites[Random.Range(0, this.platformSprites.Length)];
        platform.GetComponent<SpriteRenderer>().sprite = randomSprite;
    }

    public void CreatePlatform()
    {
        // The breakable blocks should always be followed by a regular non breakable platform.

        if (canPlaceBreakableBlock == true)
        {
            // A gap of 0.5 to 1.5 units above the previous platform.
            this.spawnPosition.y += Random.Range(this.minY, this.maxY);
        }
        else
        {
            this.canPlaceBreakableBlock = true;
        }
        // x is kept half a platform width inside each screen edge.
        this.spawnPosition.x = Random.Range(-screenPoint.x + this.platformPrefab.GetComponent<SpriteRenderer>().bounds.size.x / 2, screenPoint.x - this.platformPrefab.GetComponent<SpriteRenderer>().bounds.size.x / 2);

        var platform = Instantiate(platformPrefab, this.spawnPosition, Quaternion.identity);
        platform.SetActive(true);
        platform.transform.SetParent(this.platformsContainer);
        Sprite randomSprite = this.platformSprites[Random.Range(0, this.platformSprites.Length)];
        platform.GetComponent<SpriteRenderer>().sprite = randomSprite;

        platformsPowerUpCounter++;
        enemyAlienCounter++;
        invincibilityCounter++;

        if (enemyAlienCounter > enemyAlienDistance)
        {
            // The alien goes one unit above the new platform, on the opposite half of the screen.
            // The extra unit also lifts every later platform.
            this.spawnPosition.y ++;
            if (spawnPosition.x > 0)
            {
                this.spawnPosition.x = Random.Range(-screenPoint.x + this.alienPrefab.GetComponent<SpriteRenderer>().bounds.size.x / 2, 0);
            }
            else
            {
                this.spawnPosition.x = Random.Range(0, screenPoint.x - this.alienPrefab.GetComponent<SpriteRenderer>().bounds.size.x / 2);
            }
            var alien = Instantiate(alienPrefab, this.spawnPosition, Quaternion.identity);
            alien.SetActive(true);
            alien.transform.SetParent(this.aliensContainer);
            enemyAlienCounter = 0;
        }
        if (platformsPowerUpCounter > powerUpDistance)
        {
            //boots are more common
            if (Random.value <= 0.8f)
            {
                var platformBoots = platform.transform.Find("Boots");
                platformBoots.gameObject.SetActive(true);
                platformsPowerUpCounter = 0;
            }
            else if (Random.value <= 0.4f)
            {
                var platformCannon = platform.transform.Find("Cannon");
                platformCannon.gameObject.SetActive(true);
                // Extra height leaves room above the item; clearing canPlaceBreakableBlock makes
                // the next call skip its random gap.
                this.spawnPosition.y += 1.65f;
                canPlaceBreakableBlock = false;
                platformsPowerUpCounter = 0;
            }
            else if (Random.value <= 0.3f)
            {
                var platformRoberto = platform.transform.Find("Roberto");
                platformRoberto.gameObject.SetActive(true);
                this.spawnPosition.y += 1f;
                canPlaceBreakableBlock = false;
                platformsPowerUpCounter = 0;
            }
            else if (Random.value <= 0.2f)
            {
                var platformRocket = platform.transform.Find("Rocket");
                platformRocket.gameObject.SetActive(true);
                this.spawnPosition.y += 2.1f;
                canPlaceBreakableBlock = false;
                platformsPowerUpCounter = 0;
            }
            else if (Random.value <= 0.1f)
            {
                var platformSuperPocoyo = platform.transform.Find("Superpocoyo");
                platformSuperPocoyo.gameObject.SetActive(true);
                this.spawnPosition.y += 1f;
                canPlaceBreakableBlock = false;
                platformsPowerUpCounter = 0;
            }
        }
        else if (invincibilityCounter > invincibilityDistance)
        {
            var invincibilityPowerUp = platform.transform.Find("Invincibility");
            invincibilityPowerUp.gameObject.SetActive(true);
            this.spawnPosition.y ++;
            canPlaceBreakableBlock = false;
            invincibilityCounter = 0;
        }

        // The mobile chance is height / 1000, capped at 0.8: y 300 gives 0.3, y 1000 or more gives
        // 0.8, and a negative height gives 0.
        this.randomValue = Mathf.Max(0f, Mathf.Min(player.transform.position.y / 1000f, 0.8f));

        if (Random.value <= randomValue)
        {
            platform.GetComponent<Platform>().isMobile = true;
        }

        // The breakable chance is height / 200, capped at 1. Since Random.value never exceeds 1,
        // above y 200 every regular platform gets a fake one 0.5 above it.
        this.randomValue = Mathf.Max(0f, Mathf.Min(player.transform.position.y / 200f, 1f));
        if (canPlaceBreakableBlock == true && Random.value <= randomValue)
        {
            this.spawnPosition.y += 0.5f;
            this.spawnPosition.x = Random.Range(-screenPoint.x + this.platformPrefab.GetComponent<SpriteRenderer>().bounds.size.x / 2, screenPoint.x - this.platformPrefab.GetComponent<SpriteRenderer>().bounds.size.x / 2);

            platform = Instantiate(platformPrefab, this.spawnPosition, Quaternion.identity);
            platform.SetActive(true);
            platform.transform.SetParent(this.platformsContainer);
            // The hidden renderer is what Platform reads to treat this as a breakable fake. Its
            // 0.5 rise stays in spawnPosition for the next platform.
            platform.GetComponent<SpriteRenderer>().enabled = false;
            var breaking_block = platform.transform.Find("BreakableBlock");
            breaking_block.gameObject.SetActive(true);

            this.randomValue = Mathf.Max(0f, Mathf.Min(player.transform.position.y / 1000f, 0.8f));

            if (Random.value < randomValue)
            {
                platform.GetComponent<Platform>().isMobile = true;
            }
        }
    }
}
