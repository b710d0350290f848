/*
 * Each builder is stored in EngineLoop.SceneBuilders under its scene name and, when called, makes
 * a canvas and a controller component with its own SoundsManager and music clip. It then builds
 * the controls through SceneKit, stores them in the controller's public fields and ties each
 * button to a controller method. Labels are made as children of the button, slider or toggle they
 * name, so they move and hide with it. Popups are built with their buttons inside and switched off
 * before use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Kit = SceneKit;

// The menu screens: Home, Options, Credits, GameOver (over a game), and the empty RemoveAds and Ranking.
public static class MenuScenes
{
	public static void Register()
	{
		EngineLoop.SceneBuilders["Home"] = Home;
		EngineLoop.SceneBuilders["Options"] = Options;
		EngineLoop.SceneBuilders["Credits"] = Credits;
		EngineLoop.SceneBuilders["GameOver"] = GameOver;
		// These two names map to builders that create nothing, so those scenes get no objects from
		// here.
		EngineLoop.SceneBuilders["RemoveAds"] = () => { };
		EngineLoop.SceneBuilders["Ranking"] = () => { };
	}

	/// <summary>
	/// Adds a Text child named by label under the button and returns it. It sets no words, so the
	/// controller has to fill them in.
	/// </summary>
	static Text Labeled(Button button, string label)
	{
		return Kit.Label(label, button.transform);
	}

	static void Home()
	{
		var canvas = Kit.Ui("Canvas").transform;
		var home = Kit.Obj("Home").AddComponent<Home>();
		home.SoundsManager = Kit.SoundsManager();
		home.music = Kit.Clip("music_menu");

		var play = new Text[3];
		var records = new Text[3];
		for (int i = 1; i <= 3; i++)
		{
			// The loop variable is copied because a for loop shares one variable across all its
			// closures. Without the copy, every button would call OpenGame(4), the value left
			// after the loop ends.
			int id = i;
			play[i - 1] = Labeled(Kit.Button("PlayGame" + i, canvas, () => home.OpenGame(id)), "Label1_button" + i);
			records[i - 1] = Labeled(Kit.Button("Records" + i, canvas, () => home.OpenRanking(id)), "Label2_button" + i);
		}
		// The array index is one less than the button number, so play[0] belongs to PlayGame1.
		home.Label1_button1 = play[0]; home.Label1_button2 = play[1]; home.Label1_button3 = play[2];
		home.Label2_button1 = records[0]; home.Label2_button2 = records[1]; home.Label2_button3 = records[2];

		var options = Kit.Button("ButtonOptions", canvas, home.OpenOptions);
		options.transform.localPosition = new Vector3(-250, -700, 0);
		home.buttonOptions = options.gameObject;
		home.label_options = Labeled(options, "label_options");
		// This button keeps its default position and is not stored on the controller.
		Kit.Button("ButtonRemoveAds", canvas, home.OpenRemoveAds);

		// The buy button asks the billing stand-in.
		var buy = Kit.Ui("ButtonBuy", canvas);
		buy.transform.localPosition = new Vector3(250, -700, 0);
		// A finished "remove_ads" purchase calls home.Successs, while a failed one only writes the
		// reason to the log.
		var iap = buy.AddComponent<IAPButton>();
		iap.productId = "remove_ads";
		iap.onPurchaseComplete.AddListener(home.Successs);
		iap.onPurchaseFailed.AddListener((product, reason) => Debug.Log("Purchase failed: " + reason));
		home.buttonBuy = buy;
		home.label_removeads = Kit.Label("label_removeads", buy.transform);

		var popup = Kit.Ui("ExitPopup", canvas);
		Kit.Button("ButtonExitYes", popup.transform, home.ExitApp);
		Kit.Button("ButtonExitNo", popup.transform, home.CloseExitPopup);
		// The popup is hidden after its Yes and No buttons exist, and they stay hidden with it
		// until the controller shows it.
		popup.SetActive(false);
		home.exitPopup = popup;
	}

	static void Options()
	{
		var canvas = Kit.Ui("Canvas").transform;
		var options = Kit.Obj("Options").AddComponent<Options>();
		options.SoundsManager = Kit.SoundsManager();
		options.music = Kit.Clip("music_menu");
		options.labelTitle = Kit.Label("labelTitle", canvas);

		// The sliders' new value is discarded, so the Change methods are called with no argument.
		options.musicSlider = Kit.Slider("MusicSlider", canvas, v => options.ChangeMusicSlider());
		options.labelMusic = Kit.Label("labelMusic", options.musicSlider.transform);
		options.soundSlider = Kit.Slider("SoundSlider", canvas, v => options.ChangeSoundSlider());
		options.labelSound = Kit.Label("labelSound", options.soundSlider.transform);
		options.toggleActivateTutorials = Kit.Toggle("TutorialToggle", canvas, on => options.ChangeToggleActivateTutorials());
		options.labelActivateTutorials = Kit.Label("labelActivateTutorials", options.toggleActivateTutorials.transform);

		options.labelTerms = Labeled(Kit.Button("ButtonTerms", canvas, options.OpenTerms), "labelTerms");
		options.labelCredits = Labeled(Kit.Button("ButtonCredits", canvas, options.OpenCredits), "labelCredits");
		var removeAds = Kit.Button("ButtonRemoveAds", canvas, options.OpenRemoveAds);
		removeAds.transform.localPosition = new Vector3(250, -700, 0);
		// The remove-ads button is stored in the field named buttonOptions.
		options.buttonOptions = removeAds.gameObject;
		options.labelRemoveAds = Labeled(removeAds, "labelRemoveAds");
		var back = Kit.Button("ButtonBack", canvas, options.ReturnToHome);
		back.transform.localPosition = new Vector3(-250, -700, 0);
		options.buttonBack = back.gameObject;
		options.labelReturn = Labeled(back, "labelReturn");

		// The gate is built hidden: its question is asked when it shows.
		var gate = Kit.Ui("ParentalControl", canvas);
		var question = Kit.Label("ParentalQuestion", gate.transform);
		var answer = Kit.Field("ParentalAnswer", gate.transform);
		// The gate is hidden before ParentalControl is added. On an active object its OnEnable
		// would run at once and call NewQuestion while question and answer are still unset.
		gate.SetActive(false);
		var control = gate.AddComponent<ParentalControl>();
		control.question = question;
		control.answer = answer;
		// Check hides the gate when the answer is right and otherwise asks a new question.
		// OnSuccess is not set here.
		Kit.Button("ParentalOk", gate.transform, control.Check);
		Kit.Button("ParentalClose", gate.transform, control.Close);
		options.parentalControl = gate;
	}

	static void Credits()
	{
		var canvas = Kit.Ui("Canvas").transform;
		var credits = Kit.Obj("Credits").AddComponent<Credits>();
		credits.SoundsManager = Kit.SoundsManager();
		credits.music = Kit.Clip("music_menu");
		credits.labelTitle = Kit.Label("labelTitle", canvas);
		credits.labelDeveloper = Kit.Label("labelDeveloper", canvas);
		credits.labelGameDesign = Kit.Label("labelGameDesign", canvas);
		credits.label2dDesign = Kit.Label("label2dDesign", canvas);
		credits.labelSound = Kit.Label("labelSound", canvas);
		credits.labelReturn = Labeled(Kit.Button("ButtonBack", canvas, credits.ReturnToOptions), "labelReturn");
		credits.labelRemoveAds = Labeled(Kit.Button("ButtonRemoveAds", canvas, credits.OpenRemoveAds), "labelRemoveAds");
	}

	static void GameOver()
	{
		var canvas = Kit.Ui("GameOverCanvas").transform;
		// Its return value is dropped; the manager stays reachable through
		// ConnectionManager.instance, which its Awake sets.
		Kit.Connection();
		var over = Kit.Obj("GameOver").AddComponent<GameOver>();
		over.SoundsManager = Kit.SoundsManager();
		over.music = Kit.Clip("music_gameover");
		over.errorAudio = Kit.Clip("sound_error");
		over.labelTitle = Kit.Label("labelTitle", canvas);
		over.lastScoreText = Kit.Label("lastScoreText", canvas);
		over.maxScoreText = Kit.Label("maxScoreText", canvas);
		over.positionText = Kit.Label("positionText", canvas);

		// The nick row flashes (alpha ping-pong) when sent empty.
		var nick = Kit.Ui("nick", canvas);
		// UIAlphaTween writes the CanvasGroup's alpha in Apply, so the group must exist first.
		nick.AddComponent<CanvasGroup>();
		var flash = nick.AddComponent<UIAlphaTween>();
		flash.From = 1f;
		flash.To = 0f;
		// With PingPong the alpha goes from 1 to 0 in 0.25 s and then back, which gives one blink
		// every 0.5 s. It only starts when PlayTween is called.
		flash.duration = 0.25f;
		flash.loopType = LoopType.PingPong;
		over.nick = nick;
		over.labelYourName = Kit.Label("labelYourName", nick.transform);
		over.nickInputField = Kit.Field("NickInput", nick.transform);
		over.placeHolder = Kit.Label("placeHolder", over.nickInputField.transform);
		var cursor = Kit.Label("cursor", nick.transform);
		cursor.text = "_";
		cursor.gameObject.AddComponent<Blinker>().frecuency = 2f;
		over.cursor = cursor.gameObject;

		over.sendButton = Kit.Button("ButtonSend", canvas, over.GotoRanking);
		over.labelContinue = Labeled(over.sendButton, "labelContinue");
		// Send and Ranking both call GotoRanking.
		over.pressGotoRanking = Kit.Button("ButtonRanking", canvas, over.GotoRanking);
		over.labelExit = Labeled(Kit.Button("ButtonExit", canvas, over.ReturnToHome), "labelExit");

		var warning = Kit.Ui("BadWordsWarning", canvas);
		over.labelBadWord = Kit.Label("labelBadWord", warning.transform);
		Kit.Button("ButtonCloseWarning", warning.transform, over.CloseBadWordsWarning);
		warning.SetActive(false);
		over.BadWordsWarning = warning;
	}
}
