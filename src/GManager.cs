/*
 * Runs the game loop: it builds map chunks side by side, tracks the current platform, combo and
 * fuel, and moves the camera after each landing. Platforms report landings and JetMan starts and
 * stops fuel drain through the static _instance. A kill schedules DoResetGame, which refills fuel
 * and puts the character back on the current platform's spawn point. CharPositions is indexed by
 * platform number, so each chunk needs one character position per platform, in the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake so other scripts can reach it from their Start and Update; if several exist,
    /// the last to wake wins.
    /// </summary>
    public static GManager _instance;

    private int CurrentPlatform;
    private int CurrentChunkIndex;

    [Header("Main Character")]
    public GameObject Character;

    [Header("UI Elements")]
    public Text CoinCounter;
    public Slider FuelMeter;
    public Text ComboCounter;

    [Header("Camera")]
    public Camera MainCamera;

    private bool ConsumeFuel;

    [HideInInspector]
    public int CurrentCombo;
    [Header("Map Chunks")]
    public List<GameObject> Chunks = new List<GameObject>();
    private List<GameObject> Platforms = new List<GameObject>();
    private List<Transform> CharPositions = new List<Transform>();

    public float SecondsToReset = 1f;

    [Header("Max Numbers")]
    public float MaxFuelTime = 3f;
    public float MaxCollisionImpulse = 3f;
    public int MaxComboToAllowContinue = 10;

    [HideInInspector]
    public float CurrentFuel = 3f;


    private void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start () {

        // Three chunks are built up front so there are platforms ahead, and DoResetGame needs
        // CharPositions[0] to exist.
        platformIndex = 0;
        GenerateNextPlatform();
        GenerateNextPlatform();
        GenerateNextPlatform();
        CurrentPlatform = 0;
        DoResetGame();
	}

    public void ResetGame()
    {
        Invoke("DoResetGame", SecondsToReset);
    }

    public void DoResetGame()
    {
        CurrentFuel = MaxFuelTime;
        FuelMeter.value = CurrentFuel;
        Character.transform.position = CharPositions[CurrentPlatform].position;
        Character.GetComponent<JetMan>().ResetPlayer();
    }

    public void GenerateNextPlatform()
    {
        int p = Random.Range(0, Chunks.Count);
        var chunk = Instantiate(Chunks[p], transform);
        // Each chunk moves 12 units right per chunk already built, so the third chunk (index 2)
        // sits at an x offset of 24.
        chunk.transform.Translate(new Vector3(12 * CurrentChunkIndex, 0, 0));
        Platforms.AddRange(chunk.GetComponent<ChunkData>().Platforms);
        foreach (GameObject g in chunk.GetComponent<ChunkData>().Platforms)
        {
            g.GetComponent<LandingPlatform>().PlatformNumber = platformIndex;
            platformIndex++;
        }
        CharPositions.AddRange(chunk.GetComponent<ChunkData>().CharPositions);
        CurrentChunkIndex++;
    }

    public void LandingSuccess(int landingIndex)
    {
        CurrentCombo++;
        ComboCounter.text = "X" + CurrentCombo.ToString();
        CurrentFuel = MaxFuelTime;
        FuelMeter.value = CurrentFuel;

        // Hit on every tenth consecutive landing, e.g. at combo 10 or 20.
        if (CurrentCombo % 10 == 0)
            Debug.Log("Give Coins to player");

        //Super super Extra Coins!
        if (landingIndex == CurrentPlatform + 2)
            Debug.Log("Give Coins to player");

        CurrentPlatform = landingIndex;

        // The camera sits 4.03 units right of the spawn point and 10 back on z, with y pinned to 0
        // so it only pans sideways.
        Vector3 position = CharPositions[CurrentPlatform].position + new Vector3(4.03f, 0, -10);
        Debug.Log(CurrentPlatform + " " + position);
        position.y = 0;

        MainCamera.transform.position = position;
    }

    public void StartToConsumeFuel()
    {
        ConsumeFuel = true;
    }

    public void StopToConsumeFuel()
    {
        ConsumeFuel = false;
    }

    private int platformIndex;

    // Update is called once per frame
    void Update () {

        if (ConsumeFuel)
        {
            CurrentFuel -= Time.deltaTime;
            if (CurrentFuel < 0)
                CurrentFuel = 0;

            FuelMeter.value = CurrentFuel;
        }

    }
}
