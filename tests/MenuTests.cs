/*
 * Drives the menu scenes (Home, Options, Credits, GameOver) through Play's start options and typed
 * commands, then checks the resulting scene, widget text, PlayerPrefs, music volume, opened URLs
 * and ads state. A class fixture shares one in-process score server across the tests. The GameOver
 * tests post nicks to it and read the stored scores back over HTTP through Scores. The constructor
 * closes open ads and clears the static ads field of SAdsManager, so each test starts like a new
 * launch. Tests run one at a time because the assembly disables test parallelization.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using GoogleMobileAds.Api;
using Xunit;

public class MenuTests : IClassFixture<ScoreServerFixture>
{
	/// <summary>
	/// xUnit creates this once for the class through IClassFixture, hands the same instance to
	/// every test, and disposes it after the last one.
	/// </summary>
	readonly ScoreServerFixture score;

	public MenuTests(ScoreServerFixture score)
	{
		this.score = score;
		// CloseAd returns true while it closed an ad, so this loop ends only once no ad from an
		// earlier test is left open.
		while (MobileAds.CloseAd()) { }
		// A fresh wrapper each test, as on a new launch: Home itself must request the ads.
		typeof(SAdsManager).GetField("ads", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	static AudioSource Music()
	{
		return Play.Get<Sounds>("SoundsManager").musicSource;
	}

	[Fact]
	public void HomeTranslatesPlaysMusicAndOpensAndClosesTheExitPopup()
	{
		// Two launches in a row check that the language option takes effect on each start: Spanish
		// first, then English.
		Play.Start("--lang", "es");
		Assert.Equal("Jugar", Play.Text("Label1_button2"));
		Play.Start("--lang", "en");
		Assert.Equal("Play", Play.Text("Label1_button3"));
		Assert.Equal("Records", Play.Text("Label2_button1"));
		Assert.True(Music().isPlaying);
		// 0.3 is the music volume seeded into PlayerPrefs on a first launch, as the next test
		// checks.
		Assert.Equal(0.3f, Music().volume);
		// The constructor cleared the ads wrapper, so this loaded interstitial was requested by
		// this launch of Home.
		Assert.True(SAdsManager.GetInstance().IsInterstitialLoad());

		Play.Do("key Escape");
		Assert.NotNull(Play.Find("ExitPopup"));
		Play.Do("click ButtonExitNo");
		Assert.Null(Play.Find("ExitPopup"));
		// Commands run in order, so Escape reopens the popup before Yes is clicked, and Yes
		// requests an application quit rather than a scene change.
		Play.Do("key Escape", "click ButtonExitYes");
		Assert.True(Application.QuitRequested);
	}

	[Fact]
	public void HomeSeedsTheVolumesOnlyOnFirstLaunch()
	{
		Play.Start();
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVol"));
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("SoundVol"));
		PlayerPrefs.SetFloat("MusicVol", 0.5f);
		// Reloading Home with MusicVol already set must keep 0.5 instead of seeding 0.3 again, and
		// the music source takes the stored value.
		Play.Do("scene Home");
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVol"));
		Assert.Equal(0.5f, Music().volume);
	}

	[Fact]
	public void OpeningAGameShowsTheInterstitialThenLoadsTheGameWhenItCloses()
	{
		Play.Start();
		// GameID is saved at once, but the scene stays on Home while the interstitial is open.
		Play.Do("click PlayGame2");
		Assert.Equal(2, PlayerPrefs.GetInt("GameID"));
		Assert.True(Play.Scene("Home"));
		// Only after the ad closes and 0.1 s of frames pass does Juego2 load.
		Play.Do("closead", "wait 0.1");
		Assert.True(Play.Scene("Juego2"));
	}

	[Fact]
	public void PremiumHidesTheBuyButtonMovesOptionsAndOpensGamesAtOnce()
	{
		Play.Start();
		// Home is reloaded after setting the flag so that it reads premium when it starts.
		PlayerPrefs.SetInt("premium", 1);
		Play.Do("scene Home");
		Assert.Null(Play.Find("ButtonBuy"));
		// With the buy button gone, the options button sits at x 0.
		Assert.Equal(0f, Play.Find("ButtonOptions").GetComponent<RectTransform>().localPosition.x);
		Play.Do("click PlayGame3");
		Assert.True(Play.Scene("Juego3"));
		// No interstitial was shown to a premium player, so there is nothing to close.
		Assert.False(MobileAds.CloseAd());
	}

	[Fact]
	public void RecordsSaveTheGameAndOpenRanking()
	{
		Play.Start();
		Play.Do("click Records3");
		Assert.Equal(3, PlayerPrefs.GetInt("GameID"));
		Assert.True(Play.Scene("Ranking"));
	}

	[Fact]
	public void OptionsSetTutorialFlagsAndVolumesAndNavigate()
	{
		Play.Start("--scene", "Options");
		Assert.Equal("Show tutorials", Play.Text("labelActivateTutorials"));
		Assert.True(Play.Get<Toggle>("TutorialToggle").isOn);
		Play.Do("toggle TutorialToggle");
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialVirusKong"));
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialPocoJump"));
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialRoberto"));
		// Clearing just one of the three flags makes the reloaded toggle show off, and toggling
		// again writes 0, checked here on tutorialRoberto.
		PlayerPrefs.SetInt("tutorialPocoJump", 0);
		Play.Do("scene Options");
		Assert.False(Play.Get<Toggle>("TutorialToggle").isOn);
		Play.Do("toggle TutorialToggle");
		Assert.Equal(0, PlayerPrefs.GetInt("tutorialRoberto"));

		// Slider moves are written to PlayerPrefs, and the music slider also sets the volume of
		// the playing source.
		Play.Do("slide MusicSlider 0.2", "slide SoundSlider 0.6");
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("MusicVol"));
		Assert.Equal(0.2f, Music().volume);
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("SoundVol"));

		Play.Do("click ButtonCredits");
		Assert.True(Play.Scene("Credits"));
		Play.Do("scene Options", "key Escape");
		Assert.True(Play.Scene("Home"));
		Play.Do("scene Options", "click ButtonBack");
		Assert.True(Play.Scene("Home"));
		Play.Do("scene Options", "click ButtonRemoveAds");
		Assert.True(Play.Scene("RemoveAds"));
	}

	/// <summary>
	/// Takes words 0 and 2 of the question as factors. For example, words 6, an operator and 7 give
	/// "42" when right and "43" when wrong, so the wrong answer never matches.
	/// </summary>
	static string Answer(bool right)
	{
		var factors = Play.Text("ParentalQuestion").Split(' ');
		int product = int.Parse(factors[0]) * int.Parse(factors[2]);
		return (right ? product : product + 1).ToString();
	}

	[Theory]
	[InlineData("en", "https://www.obvonix.example/en/term-use")]
	[InlineData("es", "https://www.obvonix.example/condiciones-uso")]
	public void TermsOpenOnlyThroughTheParentalGate(string lang, string url)
	{
		Play.Start("--scene", "Options", "--lang", lang);
		Play.Do("click ButtonTerms");
		string question = Play.Text("ParentalQuestion");
		// Neither an empty answer nor a wrong one may open a URL, and the wrong answer also clears
		// the input field.
		Play.Do("click ParentalOk");
		Play.Do("type ParentalAnswer " + Answer(false), "click ParentalOk");
		Assert.Empty(Application.OpenedURLs);
		Assert.Equal("", Play.Get<InputField>("ParentalAnswer").text);
		// The right answer opens exactly the URL for the language and closes the gate.
		Play.Do("type ParentalAnswer " + Answer(true), "click ParentalOk");
		Assert.Equal(new[] { url }, Application.OpenedURLs);
		Assert.Null(Play.Find("ParentalControl"));

		// Closing the reopened gate without answering opens no further URL.
		Play.Do("click ButtonTerms", "click ParentalClose");
		Assert.Null(Play.Find("ParentalControl"));
		Assert.Single(Application.OpenedURLs);
	}

	[Fact]
	public void CreditsShowLabelsAndGoBackToOptions()
	{
		Play.Start("--scene", "Credits", "--lang", "en");
		Assert.Equal("Developer", Play.Text("labelDeveloper"));
		Assert.Equal("Back", Play.Text("labelReturn"));
		Play.Do("click ButtonBack");
		Assert.True(Play.Scene("Options"));
		Play.Do("scene Credits", "key Escape");
		Assert.True(Play.Scene("Options"));
		Play.Do("scene Credits", "click ButtonRemoveAds");
		Assert.True(Play.Scene("RemoveAds"));
	}

	[Fact]
	public void BuyingAnswersUnpaidAndOnlySuccesssSetsPremium()
	{
		Play.Start();
		// A click only starts the purchase: premium stays 0 and the button stays until a success
		// callback carries a product.
		Play.Do("click ButtonBuy");
		Assert.Equal(0, PlayerPrefs.GetInt("premium"));
		Assert.NotNull(Play.Find("ButtonBuy"));
		// A bare Successs message with no product leaves premium unset.
		Play.Do("send Home Successs");
		Assert.Equal(0, PlayerPrefs.GetInt("premium"));
		Assert.NotNull(Play.Find("ButtonBuy"));

		// Called directly with a product, Successs sets premium to 1 and removes the buy button.
		Play.Get<Home>("Home").Successs(new Product("remove_ads"));
		Assert.Equal(1, PlayerPrefs.GetInt("premium"));
		Assert.Null(Play.Find("ButtonBuy"));
	}

	/// <summary>
	/// Launches Home against the given server, or the fixture's by default. It then seeds game 2's
	/// last and best scores and loads GameOver so that scene reads them when it starts. English is
	/// set because the labels are checked by their text.
	/// </summary>
	void StartGameOver(string lastScore, string server = null)
	{
		Play.Start("--scene", "Home", "--server", server ?? score.Server.Url, "--lang", "en");
		PlayerPrefs.SetInt("GameID", 2);
		PlayerPrefs.SetInt("LastScoreGame2", int.Parse(lastScore));
		PlayerPrefs.SetInt("MaxScoreGame2", 900);
		Play.Do("scene GameOver");
	}

	[Fact]
	public void GameOverSendsAnUpperCasedNickAndOpensRanking()
	{
		StartGameOver("450");
		Assert.Equal("My score: 450", Play.Text("lastScoreText"));
		Assert.Equal("Best score: 900", Play.Text("maxScoreText"));
		Play.Do("type NickInput ann", "click ButtonSend");
		Assert.Equal("ANN", Play.Get<InputField>("NickInput").text);
		// Sending is asynchronous, so frames run until Ranking loads, for at most Until's default
		// 10 s of game time.
		Assert.True(Play.Until(() => Play.Scene("Ranking")));
		// The server stores the upper-cased nick with the score.
		Assert.Contains("\"nick\":\"ANN\",\"score\":450", Scores("ObvonixJump"));
	}

	[Fact]
	public void GameOverRefusesAnEmptyNickWithAFlashThatStopsAfterTwoSeconds()
	{
		StartGameOver("10");
		// 0.3 s after an empty send, the nick CanvasGroup is mid-flash below full alpha and the
		// error sound is playing.
		Play.Do("click ButtonSend", "wait 0.3");
		var flash = Play.Get<CanvasGroup>("nick");
		Assert.True(flash.alpha < 1f);
		Assert.Contains(Play.Get<Sounds>("SoundsManager").GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "sound_error");
		// After 2 s more the flash rests at full alpha and stays there, and the scene does not
		// change.
		Play.Do("wait 2");
		Assert.Equal(1f, flash.alpha);
		Play.Do("wait 0.5");
		Assert.Equal(1f, flash.alpha);
		Assert.True(Play.Scene("GameOver"));
	}

	[Fact]
	public void GameOverWarnsOfARefusedNickAndAllowsAnotherSendOnceClosed()
	{
		StartGameOver("30");
		// The server refuses this nick against its bad-words list, so a warning appears and Send
		// stays disabled until the warning is closed.
		Play.Do("type NickInput crapper", "click ButtonSend");
		Assert.True(Play.Until(() => Play.Find("BadWordsWarning") != null));
		Assert.False(Play.Get<Button>("ButtonSend").interactable);
		Assert.DoesNotContain("CRAPPER", Scores("ObvonixJump"));
		Play.Do("click ButtonCloseWarning");
		Assert.Null(Play.Find("BadWordsWarning"));
		Assert.True(Play.Get<Button>("ButtonSend").interactable);
	}

	[Fact]
	public void AnUnreachableServerComesBackAsAnErrorAndLetsTheNickBeSentAgain()
	{
		// Binding port 0 gets a free port from the OS, and stopping the listener leaves nothing
		// listening there, so connections to it fail.
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		string closed = "http://localhost:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		StartGameOver("20", closed);
		string error = null;
		// A separate call to the same sql.php URL records the error string that its callback
		// receives as the second argument.
		ConnectionManager.instance.CallWebservice(ConnectionManager.instance.GetUrl("sql.php"), new WWWForm(), (text, e) => error = e);
		Play.Do("type NickInput ann", "click ButtonSend");
		Assert.True(Play.Until(() => error != null));
		Assert.NotEmpty(error);
		Assert.True(Play.Scene("GameOver"));
		Assert.True(Play.Get<Button>("ButtonSend").interactable);
	}

	/// <summary>
	/// Posts getScores with a limit of 10 straight to the fixture server and returns the raw
	/// response body, blocking on Result until it arrives.
	/// </summary>
	string Scores(string game)
	{
		using (var client = new System.Net.Http.HttpClient())
		{
			var form = new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { { "action", "getScores" }, { "game", game }, { "limit", "10" } });
			return client.PostAsync(score.Server.Url + "sql.php", form).Result.Content.ReadAsStringAsync().Result;
		}
	}
}
