/*
 * Home menu that labels its buttons, writes default volumes on first launch and plays music on
 * Start. Premium players get the buy button hidden; everyone else gets a top banner and a
 * preloaded interstitial. OpenGame stores the chosen GameID in PlayerPrefs, where GameOver reads
 * it, and loads "Juego" plus that ID, after an interstitial when one is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using GoogleMobileAds.Api;

using System;

public class Home : MonoBehaviour {

	public GameObject exitPopup;

	public GameObject SoundsManager;

	public GameObject buttonBuy;
	public GameObject buttonOptions;

	public AudioClip music;

	public Text Label1_button1;
	public Text Label2_button1;

	public Text Label1_button2;
	public Text Label2_button2;

	public Text Label1_button3;
	public Text Label2_button3;

	public Text label_options;
	public Text label_removeads;

	public static Action PurchaseSuccess;

	private float defaultMusicVol = 0.3f;
	private float defaultSoundVol = 0.8f;
	/// <summary>
	/// Awake runs before Start, so the ads manager instance exists before the banner and
	/// interstitial are requested.
	/// </summary>
	void Awake()
	{
		SAdsManager.GetInstance();
	}

	void Start()
	{
		Label1_button1.text = Label1_button3.text = Label1_button2.text = Translate.instance.GetParameter("PLAY");
		Label2_button1.text = Label2_button3.text = Label2_button2.text = Translate.instance.GetParameter("RECORDS");

		label_options.text = Translate.instance.GetParameter("OPTIONS");
		label_removeads.text = Translate.instance.GetParameter("REMOVE_ADS");

		// Defaults of 0.3 music and 0.8 sound are written only while VolumeConfigured is 0, so
		// later slider changes in Options are kept.
		if(PlayerPrefs.GetInt("VolumeConfigured") == 0)
		{
			PlayerPrefs.SetFloat("MusicVol", defaultMusicVol);
			PlayerPrefs.SetFloat("SoundVol", defaultSoundVol);
			PlayerPrefs.SetInt("VolumeConfigured", 1);
		}

		SoundsManager.GetComponent<Sounds>().PlayMusic(music);

		Application.targetFrameRate = 60;

		if(PlayerPrefs.GetInt("premium") == 1)
		{
			buttonBuy.SetActive(false);

			buttonOptions.GetComponent<RectTransform>().localPosition = new Vector3(0, buttonOptions.GetComponent<RectTransform>().localPosition.y, 0);
		}
		else
		{
			SAdsManager.GetInstance().LoadBanner(AdPosition.Top);
			SAdsManager.GetInstance().LoadInterstitial();
		}
	}
	
	public void OpenGame(int GameID)
	{
        PlayerPrefs.SetInt("GameID", GameID);

		// Premium players, the editor, or no loaded interstitial go straight to the game.
		// Otherwise the scene loads in CloseInterstitial once the ad is closed.
		if(PlayerPrefs.GetInt("premium") == 1 || Application.isEditor || !SAdsManager.GetInstance().IsInterstitialLoad())
			SceneManager.LoadScene("Juego" + PlayerPrefs.GetInt("GameID"));
		else
		{
			SAdsManager.GetInstance().ShowInterstitial();
			SAdsManager.GetInstance().m_InterstitialClose = CloseInterstitial;
		}
	}

	private void CloseInterstitial()
	{
		SceneManager.LoadScene("Juego" + PlayerPrefs.GetInt("GameID"));
	}

	public void OpenRanking(int GameID)
	{
        PlayerPrefs.SetInt("GameID", GameID);

		SceneManager.LoadScene("Ranking");
	}
	
	public void OpenOptions()
	{
		SceneManager.LoadScene("Options");
	}

	public void OpenRemoveAds()
	{
		SceneManager.LoadScene("RemoveAds");
	}
	
	public void ExitApp()
	{
		Application.Quit();
	}
	
    public void CloseExitPopup()
	{
		exitPopup.SetActive(false);
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) exitPopup.SetActive(true);
	}

	/// <summary>
	/// Rerunning Start with premium now 1 hides the buy button, centres Options and skips loading
	/// ads again.
	/// </summary>
	public void Successs(Product product)
	{
		SAdsManager.GetInstance().HideBanner();

		PlayerPrefs.SetInt("premium", 1);

		Start();
	}
}
