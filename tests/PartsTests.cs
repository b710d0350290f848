/*
 * Tests the Lander scene's fuel, thrust, landing, combo, explosion, chunk and camera behaviour
 * through the GManager singleton. It also covers coin rewards, the ads wrapper's hooks,
 * device-type detection, the MiniJson extensions and a blinking cursor. Lander starts the scene
 * with a fixed seed and runs one second of frames, so chunk and platform layouts are the same on
 * every run. Drop and Thrust place or push the character directly and advance EngineLoop frames,
 * and assertions then read GManager state and UI widgets. The ads tests build Ads objects directly
 * and close shown ads with MobileAds.CloseAd.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using Nortavex;
using Xunit;

public class PartsTests
{
	static GManager Lander()
	{
		// Seed 3 fixes the generated layout that the platform and spot indexes below rely on.
		Play.Start("--scene", "Lander", "--seed", "3");
		Play.Do("wait 1");
		return GManager._instance;
	}

	/// <summary>
	/// Puts the character 0.9 units above a platform of the first chunk and gives it a downward
	/// speed, so the landing impulse depends on speed: 2.5 lands safely and 4 explodes.
	/// </summary>
	static void Drop(GManager manager, int platform, float speed)
	{
		var body = manager.Character.GetComponent<Rigidbody2D>();
		var spot = manager.transform.GetChild(0).GetComponent<ChunkData>().Platforms[platform].transform.position;
		body.transform.position = spot + new Vector3(0, 0.9f, 0);
		body.velocity = new Vector2(0, -speed);
	}

	[Fact]
	public void RocketsBurnFuelAndASoftLandingRefillsCountsAndMovesTheCamera()
	{
		var manager = Lander();
		Assert.Equal("X1", Play.Text("ComboCounter"));
		Play.Do("hold RightArrow", "wait 0.5");
		// Half a second of thrust from a full tank of 3 leaves about 2.5, so fuel burns at about 1
		// per second.
		Assert.InRange(manager.CurrentFuel, 2.4f, 2.6f);
		Play.Do("release RightArrow", "wait 0.5");
		float left = manager.CurrentFuel;
		Play.Do("wait 0.5");
		// Released, the lander falls onto the next platform, which raises the combo to X2 and
		// refills the fuel to 3, above what was left after the burn.
		Assert.True(Play.Until(() => Play.Text("ComboCounter") == "X2", 5));
		Assert.Equal(3f, manager.CurrentFuel);
		Assert.True(left < 3f);
		// The camera follows to 4.03 units right of the second character spot, checked to 3
		// decimals.
		Assert.Equal(manager.transform.GetChild(0).GetComponent<ChunkData>().CharPositions[1].position.x + 4.03f, Camera.main.transform.position.x, 3);
	}

	// A rocket held for half a second in the air, at the given number of frames.
	static float Thrust(int frames)
	{
		var manager = Lander();
		var body = manager.Character.GetComponent<Rigidbody2D>();
		// Raised 3 units to clear the platform. Velocity is zeroed after the key is held, so only
		// thrust accumulates.
		manager.Character.transform.position += new Vector3(0, 3, 0);
		Play.Do("hold RightArrow");
		body.velocity = Vector2.zero;
		// The same 0.5 s is split into equal steps, for example 15 of 1/30 s or 60 of 1/120 s, and
		// the sideways speed gained is returned.
		for (int i = 0; i < frames; i++) EngineLoop.Frame(0.5f / frames);
		return body.velocity.x;
	}

	[Fact]
	public void RocketThrustPerSecondIsTheSameAtAnyFrameRate()
	{
		float slow = Thrust(15);
		Assert.True(slow > 0.5f);
		// Both frame rates must give the same speed to 3 decimals, and the 0.5 floor above shows
		// the thrust acted at all.
		Assert.Equal(slow, Thrust(60), 3);
	}

	[Fact]
	public void FuelDrainsToZeroAndALandingRefillsItAndAddsToTheCombo()
	{
		var manager = Lander();
		// Draining with no key held: after 1 s about 2 of 3 is left, and after 3 s more it stops
		// at 0 instead of going negative.
		manager.StartToConsumeFuel();
		Play.Do("wait 1");
		Assert.InRange(manager.CurrentFuel, 1.9f, 2.1f);
		Play.Do("wait 3");
		Assert.Equal(0f, manager.CurrentFuel);
		manager.StopToConsumeFuel();
		// LandingSuccess refills the tank, updates the FuelMeter slider and raises the combo to
		// X2.
		manager.LandingSuccess(2);
		Assert.Equal(3f, manager.CurrentFuel);
		Assert.Equal(3f, Play.Get<Slider>("FuelMeter").value);
		Assert.Equal("X2", Play.Text("ComboCounter"));
	}

	[Fact]
	public void ALandingAboveTheImpulseLimitExplodesAndResetsToTheLastPlatform()
	{
		var manager = Lander();
		Drop(manager, 1, 2.5f);
		Assert.True(Play.Until(() => manager.CurrentCombo == 2, 2));
		var astronaut = manager.Character.transform.Find("Astronaut").gameObject;
		// At speed 4 the astronaut hides on impact and the combo stays 2. About 1.2 s later it
		// reappears at the spot of the platform last landed on.
		Drop(manager, 2, 4f);
		Play.Do("wait 0.2");
		Assert.False(astronaut.activeSelf);
		Assert.Equal(2, manager.CurrentCombo);
		Play.Do("wait 1.2");
		Assert.True(astronaut.activeSelf);
		var spot = manager.transform.GetChild(0).GetComponent<ChunkData>().CharPositions[1].position;
		Assert.Equal(spot.x, manager.Character.transform.position.x, 1);
	}

	[Fact]
	public void TouchingAKillerExplodesThePlayer()
	{
		var manager = Lander();
		// Placed 1.2 units above the lava, the character falls onto it within a second.
		manager.Character.transform.position = Play.Find("Lava").transform.position + new Vector3(0, 1.2f, 0);
		Play.Do("wait 1");
		Assert.False(manager.Character.transform.Find("Astronaut").gameObject.activeSelf);
	}

	[Fact]
	public void ChunksAreGeneratedAheadWithPlatformNumbersRunningAcross()
	{
		var manager = Lander();
		var numbers = manager.GetComponentsInChildren<LandingPlatform>(true).Select(p => p.PlatformNumber).ToList();
		// Platform numbers across all chunks, inactive ones included, run 0, 1, 2 and on with no
		// gaps or repeats.
		Assert.Equal(Enumerable.Range(0, numbers.Count), numbers);
		Assert.Equal(3, manager.transform.childCount);
		Assert.Equal(24f, manager.transform.GetChild(2).position.x);
	}

	[Fact]
	public void CoinRewardsFlyToTheirTargetAndAreGone()
	{
		Lander();
		// Between 4 and 7 coins spawn. After 0.5 s the first coin is closer to the coin icon than
		// where it started, and after 2.5 s more every coin is removed.
		Play.Do("send CoinsReward StartRewards", "wait 0.5");
		var coins = Play.Find("CoinsReward").transform;
		Assert.InRange(coins.childCount, 4, 7);
		var coin = coins.GetChild(0).GetComponent<RectTransform>();
		var target = Play.Get<RectTransform>("CoinIcon").anchoredPosition;
		Assert.True((coin.anchoredPosition - target).magnitude < (coin.GetComponent<UIPositionTween>().From - target).magnitude);
		Play.Do("wait 2.5");
		Assert.Equal(0, coins.childCount);
	}

	[Fact]
	public void LanderComponentsTakeCollectablesSwirlBodiesAndFollowTheCamera()
	{
		var manager = Lander();
		Assert.NotNull(Play.Find("Collectable"));
		// Counted by name across scene objects, because Find returns only one; moving one onto the
		// character must remove exactly one.
		int before = EngineLoop.SceneObjects().Count(o => o.name == "Collectable");
		Play.Find("Collectable").transform.position = manager.Character.transform.position;
		Play.Do("wait 0.1");
		Assert.Equal(before - 1, EngineLoop.SceneObjects().Count(o => o.name == "Collectable"));

		var body = manager.Character.GetComponent<Rigidbody2D>();
		body.velocity = Vector2.zero;
		// From rest, 0.1 s just above the whirlpool must push the body right at more than 0.5.
		manager.Character.transform.position = Play.Find("Whirpool").transform.position + new Vector3(0, 0.5f, 0);
		Play.Do("wait 0.1");
		Assert.True(body.velocity.x > 0.5f);

		manager.LandingSuccess(2);
		Play.Do("wait 0.1");
		var background = Play.Get<SpriteRenderer>("Background");
		// The background texture offset x equals the camera x, so the background scrolls with the
		// camera.
		Assert.Equal(Camera.main.transform.position.x, background.material.GetTextureOffset("_MainTex").x, 3);

		var gauge = Play.Get<ImageLerp>("FuelGauge");
		// A full tank shows sprite 4 of the gauge's list, and setting the meter to 1.3 switches it
		// to sprite 1.
		Assert.Same(gauge.ImagesList[4], gauge.GetComponent<Image>().sprite);
		Play.Do("slide FuelMeter 1.3");
		Assert.Same(gauge.ImagesList[1], gauge.GetComponent<Image>().sprite);
	}

	[Fact]
	public void AdsLoadShowAndCloseThroughTheirHooks()
	{
		// Closes ads left open by other tests, so CloseAd below reports only ads shown here.
		while (MobileAds.CloseAd()) { }
		var ads = new Ads("banner", "interstitial", "video");
		var calls = new ArrayList();
		ads.m_BannerReady = () => calls.Add("banner");
		ads.m_InterstitialLoaded = () => calls.Add("loaded");
		ads.m_InterstitialOpen = () => calls.Add("open");
		ads.m_InterstitialClose = () => calls.Add("close");
		ads.m_VideoRewardOK = reward => calls.Add(reward[0] + ":" + reward[1]);
		ads.m_VideoRewardClose = () => calls.Add("video closed");
		ads.LoadBanner(AdPosition.Top);
		ads.LoadInterstitial();
		Assert.True(ads.IsInterstitialLoad());
		ads.ShowInterstitial();
		Assert.True(MobileAds.CloseAd());
		Assert.True(ads.IsInterstitialLoad());
		ads.LoadVideoReward();
		Assert.True(ads.IsVideoRewardLoaded());
		ads.ShowRewardBasedVideo();
		Assert.True(MobileAds.CloseAd());
		// The interstitial reloads after closing, which gives the second "loaded". The video
		// reward arrives as its type and amount before the close hook runs.
		Assert.Equal(new object[] { "banner", "loaded", "open", "close", "loaded", "reward:1", "video closed" }, calls.ToArray());
		// With no video loaded, iOS is not paused.
		Application.platform = RuntimePlatform.IPhonePlayer;
		// Showing on iOS with no video loaded must leave timeScale at 1, and the platform is set
		// back to Android straight after.
		ads.ShowRewardBasedVideo();
		Application.platform = RuntimePlatform.Android;
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AdsHooksAreOptionalAndAFailedInterstitialLoadDropsOpenAndClose()
	{
		while (MobileAds.CloseAd()) { }
		var ads = new Ads("banner", "interstitial");
		Assert.False(ads.IsInterstitialLoad());
		// Showing before any load is allowed.
		ads.ShowInterstitial();
		ads.LoadBanner(AdPosition.Bottom);
		ads.LoadInterstitial();
		ads.ShowInterstitial();
		Assert.True(MobileAds.CloseAd());
		bool failed = false;
		ads.m_VideoRewardFailed = () => failed = true;
		// Failure handlers are called directly with a null sender, and the video failure calls its
		// hook.
		ads.HandleRewardBasedVideoFailedToLoad(null, new AdFailedToLoadEventArgs { Message = "no fill" });
		Assert.True(failed);

		Action hook = () => { };
		ads.m_InterstitialOpen = ads.m_InterstitialClose = ads.m_InterstitialLoaded = hook;
		// A failed interstitial load clears the open and close hooks but keeps the loaded hook.
		ads.HandleInterstitialFailedToLoad(null, new AdFailedToLoadEventArgs { Message = "no fill" });
		Assert.Null(ads.m_InterstitialOpen);
		Assert.Null(ads.m_InterstitialClose);
		Assert.Same(hook, ads.m_InterstitialLoaded);
	}

	[Theory]
	[InlineData(160, 728, 90, Utils.TypeDevice.TD_Tablet)]
	[InlineData(160, 727, 90, Utils.TypeDevice.TD_Smartphone)]
	[InlineData(160, 728, 89, Utils.TypeDevice.TD_Smartphone)]
	[InlineData(320, 1456, 180, Utils.TypeDevice.TD_Tablet)]
	[InlineData(320, 1455, 180, Utils.TypeDevice.TD_Smartphone)]
	[InlineData(160, 319, 50, Utils.TypeDevice.TD_Smartphone)]
	public void DeviceTypeComesFromTheScreenSizeInDpiUnits(float dpi, int width, int height, Utils.TypeDevice type)
	{
		// Tablet means at least 728 by 90 pixels at 160 dpi, and one pixel less in either
		// direction gives a smartphone. At 320 dpi the limits double to 1456 by 180.
		Screen.dpi = dpi;
		Screen.width = width;
		Screen.height = height;
		Assert.Equal(type, Utils.getTypeDevice());
	}

	[Fact]
	public void MiniJsonExtensionsReadAndWriteHashtablesAndArrayLists()
	{
		// Numbers parse to double, JSON null to a null entry, arrays to ArrayList and objects to
		// Hashtable.
		var table = "{\"status\":1,\"parameters\":[{\"nick\":\"ANN\"}],\"ok\":true,\"none\":null}".hashtableFromJson();
		Assert.Equal(1.0, table["status"]);
		Assert.Equal("ANN", ((table["parameters"] as ArrayList)[0] as Hashtable)["nick"]);
		Assert.Equal(true, table["ok"]);
		Assert.Null(table["none"]);
		// A top-level value of the wrong kind, or text that isn't JSON, gives null.
		Assert.Null("[1,2]".hashtableFromJson());
		Assert.Null("not json".hashtableFromJson());
		Assert.Null("{}".arrayListFromJson());
		Assert.Equal(new ArrayList { 1.0, "a" }, "[1,\"a\"]".arrayListFromJson());

		// Serialising and parsing again keeps nested values, and the last check shows that quotes
		// inside strings survive the round trip.
		var back = table.toJson().hashtableFromJson();
		Assert.Equal("ANN", ((back["parameters"] as ArrayList)[0] as Hashtable)["nick"]);
		Assert.Equal("[2,\"b\"]", new ArrayList { 2, "b" }.toJson());
		Assert.Equal("x\"y", new System.Collections.Generic.Dictionary<string, string> { { "k", "x\"y" } }.toJson().hashtableFromJson()["k"]);
	}

	[Fact]
	public void BlinkerFlipsAlphaAtItsFrequency()
	{
		// The GameOver cursor starts visible, is hidden 0.55 s later and visible again 0.5 s after
		// that, so it flips about every half second.
		Play.Start("--scene", "GameOver");
		var cursor = Play.Get<Text>("cursor");
		Assert.Equal(1f, cursor.color.a);
		Play.Do("wait 0.55");
		Assert.Equal(0f, cursor.color.a);
		Play.Do("wait 0.5");
		Assert.Equal(1f, cursor.color.a);
	}
}
