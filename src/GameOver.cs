/*
 * Game-over screen that shows the last and best score for the chosen game, asks for a nickname and
 * sends it with the score to the ranking web service. Start reads GameID from PlayerPrefs and
 * derives the score keys and the game name from it. GotoRanking checks the name, then SendScore
 * posts a form through ConnectionManager. The callback either loads Ranking or shows the bad-word
 * warning. The send button's interactable flag is the guard shared by GotoRanking,
 * CloseBadWordsWarning and that callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour {

	public Text lastScoreText;
	public Text maxScoreText;
	public Text positionText;

	public GameObject nick;
	public InputField nickInputField;
	public GameObject cursor;
	public Text placeHolder;

	public Button pressGotoRanking;

	int lastScore;
	int GameID;

	public AudioClip errorAudio;

	string gameName;

	public GameObject BadWordsWarning;

	public GameObject SoundsManager;

	public AudioClip music;

	public Text labelTitle;
	public Text labelExit;
	public Text labelYourName;
	public Text labelContinue;
	public Text labelBadWord;
	public Button sendButton;

	void Start ()
	{
        GameID = PlayerPrefs.GetInt("GameID");

		SoundsManager.GetComponent<Sounds>().PlayMusic(music);

		// GameID is the value Home stored when a game was opened. For values other than 1, 2 or 3,
		// gameName is left unset.
		if(GameID == 1)
		{
			gameName = "RobertoID";
		}
		else if(GameID == 2)
		{
			gameName = "ObvonixJump";
		}
		else if(GameID == 3)
		{
			gameName = "VirusKong";
		}

		sendButton.interactable = true;

		labelTitle.text = Translate.instance.GetParameter("GAME_OVER");
		labelExit.text = Translate.instance.GetParameter("EXIT");
		
		// Keys carry the ID as a suffix: GameID 2 reads "LastScoreGame2". A missing key reads as
		// 0.
		lastScore = PlayerPrefs.GetInt("LastScoreGame" + GameID);

		lastScoreText.text = Translate.instance.GetParameter("MY_SCORE") + ": " + PlayerPrefs.GetInt("LastScoreGame" + GameID).ToString();
		maxScoreText.text = Translate.instance.GetParameter("MAX_SCORE") + ": " + PlayerPrefs.GetInt("MaxScoreGame" + GameID).ToString();
		labelYourName.text = Translate.instance.GetParameter("YOUR_NAME") + ": ";
		placeHolder.text = Translate.instance.GetParameter("NAME");
		labelContinue.text = Translate.instance.GetParameter("CONTINUE");
		labelBadWord.text = Translate.instance.GetParameter("BAD_WORD");
		
		nickInputField.text = string.Empty;
		// Every typed character passes through MyValidate, so the nickname is always entered in
		// upper case.
		nickInputField.onValidateInput += (string input, int charIndex, char addedChar) => MyValidate(addedChar);
	}
	
	void Update()
	{
		// Hides the cursor hint once the field takes focus; nothing here shows it again.
		if(nickInputField.isFocused && cursor.activeSelf == true) cursor.SetActive(false);
	}
	
	char MyValidate(char charToValidate)
	{
		return char.ToUpper(charToValidate);
	}
	
	void StopTweenNick()
	{
		nick.GetComponent<UIAlphaTween>().Stop();
	}
	
	public void GotoRanking()
	{
		if(nickInputField.text == string.Empty)
		{
			// With an empty name, the nick field flashes and an error sound plays. CancelInvoke
			// drops a stop still pending from an earlier tap, so the 2-second flash restarts each
			// time.
			nick.GetComponent<UIAlphaTween>().PlayTween();
			
			SoundsManager.GetComponent<Sounds>().PlayAudio(errorAudio, false);
			
			CancelInvoke();
			Invoke("StopTweenNick", 2f);
		}
		else
		{
			// Blocks a second submit while the request is out; the reply turns it back on, except
			// for the bad-word warning, which CloseBadWordsWarning closes.
			sendButton.interactable = false;
			BadWordsWarning.SetActive(false);
		
			SendScore();
		}
	}

	public void CloseBadWordsWarning()
	{
		sendButton.interactable = true;
		BadWordsWarning.SetActive(false);
	}

	public void ReturnToHome()
	{
		SceneManager.LoadScene("Home");
	}

	void SendScore()
	{
		WWWForm form = new WWWForm();
		form.AddField("action","setScore");
		form.AddField("game",gameName);
		form.AddField("nick",nickInputField.text);
		// The score sent is the last score read in Start, not the stored maximum.
		form.AddField("score",lastScore);

		ConnectionManager.instance.CallWebservice
		(
			ConnectionManager.instance.GetUrl("sql.php"), form,
			delegate(string text, string error)
			{
				sendButton.interactable = true;
				if(string.IsNullOrEmpty(error))
				{
					Hashtable table = text.hashtableFromJson();
				
					if(table != null)
					{
						// Status 1 moves to Ranking and 2 shows the bad-word warning. Other
						// statuses, a non-object reply or a network error only enable the send
						// button again.
						int status = int.Parse(table["status"].ToString());
												
						if(status == 1)
						{
							pressGotoRanking.enabled = false;
							SceneManager.LoadScene("Ranking");
						}
						else if(status == 2)
						{
							sendButton.interactable = false;
							BadWordsWarning.SetActive(true);
						}
					}
			   }
			}
		);
	}
}
