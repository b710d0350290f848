/*
 * Options screen that keeps two volume sliders and a tutorial toggle in PlayerPrefs and links to
 * credits, remove-ads and the terms. Start loads the stored values into the controls, hides the
 * remove-ads button for premium players and keeps the parental-control panel closed. Each change
 * handler writes its value back as it is edited. Opening the terms goes through ParentalControl,
 * whose OnSuccess callback opens the terms page in Spanish or English.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Options : MonoBehaviour
{
	public Slider musicSlider;
    public Slider soundSlider;

	public Toggle toggleActivateTutorials;

	public GameObject parentalControl;
	
	public GameObject SoundsManager;

	public AudioClip music;

	public Text labelTitle;
	public Text labelMusic;
	public Text labelSound;
	
	public Text labelTerms;
	public Text labelCredits;
	public Text labelReturn;
	public Text labelRemoveAds;

	public Text labelActivateTutorials;

	public GameObject buttonBack;
	public GameObject buttonOptions;

	void Start()
	{
		if(PlayerPrefs.GetInt("premium") == 1)
		{
			buttonOptions.SetActive(false);

			// With the remove-ads button hidden, the back button moves to x = 0 and keeps its
			// height.
			buttonBack.GetComponent<RectTransform>().localPosition = new Vector3(0, buttonBack.GetComponent<RectTransform>().localPosition.y, 0);
		}

		labelTitle.text = Translate.instance.GetParameter("OPTIONS");
		labelMusic.text = Translate.instance.GetParameter("MUSIC");
		labelSound.text = Translate.instance.GetParameter("SOUNDS");
		
		labelTerms.text = Translate.instance.GetParameter("TERMS");
		labelCredits.text = Translate.instance.GetParameter("CREDITS");
		labelReturn.text = Translate.instance.GetParameter("RETURN");
		labelRemoveAds.text = Translate.instance.GetParameter("REMOVE_ADS");

		labelActivateTutorials.text = Translate.instance.GetParameter("ACTIVATE_TUTORIALS");

		// The toggle is on only when all three tutorial flags are 0. One tutorial marked as seen
		// (flag 1) shows it as off.
		if(PlayerPrefs.GetInt("tutorialVirusKong") == 0 && PlayerPrefs.GetInt("tutorialPocoJump") == 0 && PlayerPrefs.GetInt("tutorialRoberto") == 0)
		{
			toggleActivateTutorials.isOn = true;
		}
		else
		{
			toggleActivateTutorials.isOn = false;
		}

		parentalControl.SetActive(false);
		
		musicSlider.value = PlayerPrefs.GetFloat("MusicVol");
		soundSlider.value = PlayerPrefs.GetFloat("SoundVol");

		SoundsManager.GetComponent<Sounds>().PlayMusic(music);
	}

	public void ChangeToggleActivateTutorials()
	{
		// On resets all three flags to 0 so every game shows its tutorial again; off marks all of
		// them as seen.
		if(toggleActivateTutorials.isOn)
		{
			PlayerPrefs.SetInt("tutorialVirusKong", 0);
			PlayerPrefs.SetInt("tutorialPocoJump", 0);
			PlayerPrefs.SetInt("tutorialRoberto", 0);
		}
		else
		{
			PlayerPrefs.SetInt("tutorialVirusKong", 1);
			PlayerPrefs.SetInt("tutorialPocoJump", 1);
			PlayerPrefs.SetInt("tutorialRoberto", 1);
		}
	}
	
	public void ReturnToHome()
	{
		SceneManager.LoadScene("Home");
	}
	
	public void OpenCredits()
	{
		SceneManager.LoadScene("Credits");
	}

	public void OpenRemoveAds()
	{
		SceneManager.LoadScene("RemoveAds");
	}

	public void OpenTerms()
	{
		parentalControl.SetActive(true);
		// The terms link opens only after ParentalControl calls OnSuccess, set here each time the
		// panel is opened.
		parentalControl.GetComponent<ParentalControl>().OnSuccess = OnSuccess;
	}

	public void OnSuccess()
    {
		if(Application.systemLanguage == SystemLanguage.Spanish)
			Application.OpenURL("https://www.obvonix.example/condiciones-uso");
		else
			Application.OpenURL("https://www.obvonix.example/en/term-use");
    }
	
	public void ChangeMusicSlider()
	{
		PlayerPrefs.SetFloat("MusicVol", musicSlider.value);
		// Music volume is applied to the playing source at once as well as saved.
		SoundsManager.GetComponent<Sounds>().musicSource.volume = musicSlider.value;
	}
	
	public void ChangeSoundSlider()
	{
		// Only saved; nothing on this screen applies the effect volume right away.
		PlayerPrefs.SetFloat("SoundVol", soundSlider.value);
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) SceneManager.LoadScene("Home");
	}
}
