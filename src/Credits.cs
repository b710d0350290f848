/*
 * Credits screen that plays its music through the Sounds component and fills each label with text
 * from Translate on Start. The two button handlers and the Escape key each load another scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour
{
	public GameObject SoundsManager;

	public AudioClip music;

	public Text labelTitle;
	public Text labelReturn;

	public Text labelRemoveAds;

	public Text labelDeveloper;
	public Text labelGameDesign;
	public Text label2dDesign;
	public Text labelSound;

	public void Start()
	{
		SoundsManager.GetComponent<Sounds>().PlayMusic(music);

		labelTitle.text = Translate.instance.GetParameter("CREDITS");
		labelReturn.text = Translate.instance.GetParameter("RETURN");
		labelRemoveAds.text = Translate.instance.GetParameter("REMOVE_ADS");

		labelDeveloper.text = Translate.instance.GetParameter("DEVELOPER");
		labelGameDesign.text = Translate.instance.GetParameter("GAME_DESIGN");
		label2dDesign.text = Translate.instance.GetParameter("2D_DESIGN");
		
		labelSound.text = Translate.instance.GetParameter("SOUNDS");
	}
	
	public void ReturnToOptions()
	{
		SceneManager.LoadScene("Options");
	}

	public void OpenRemoveAds()
	{
		SceneManager.LoadScene("RemoveAds");
	}

	/// <summary>
	/// Checked every frame so that Escape, which is the device back key, returns to Options the
	/// same way the Return button does.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SceneManager.LoadScene("Options");
		}
	}
}
