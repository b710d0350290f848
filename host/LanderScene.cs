/*
 * Builds the Lander scene in code: a camera with a parallax background child, the rocket-driven
 * player, a lava strip on the Killers layer, the HUD, a GManager holding two chunk templates and a
 * coin-reward effect. Each chunk template lists its platforms and start positions in ChunkData.
 * The fuel slider drives the gauge's ImageLerp through its change callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Kit = SceneKit;

// The rocket lander: platforms in chunks 12 units wide over a Killers floor, two canted rockets.
// Holding one arrow for about 0.75 s hops to the next platform; much longer lands too hard.
public static class LanderScene
{
	/// <summary>
	/// Cant tilts each rocket away from straight down: -55 and -125 degrees for the left and right
	/// rockets.
	/// </summary>
	const float Gravity = 0.3f, RocketForce = 4.2f, StartForce = 1f, Cant = 35f;

	public static void Register()
	{
		EngineLoop.SceneBuilders["Lander"] = Build;
	}

	static void Build()
	{
		LayerMask.SetLayerName(8, "Platform");
		// Platforms and rims use layer 8, the lava layer 9.
		LayerMask.SetLayerName(9, "Killers");
		var camera = Kit.MainCamera(5, 4.03f, 0);
		var back = Kit.Obj("Background", camera.transform, 0, 0);
		Kit.Art(back, 12, 10);
		back.AddComponent<Parallax>().speedY = 0;

		var player = Player();
		var lava = Kit.Obj("Lava", null, 20, -5.5f);
		lava.layer = 9;
		// 60 wide centred at x 20, so it spans -10 to 50 at y -5.5.
		Kit.Box(lava, 60, 1);
		Kit.Obj("Whirpool", null, 4, 2.5f).AddComponent<Whirpool>();

		var hud = Kit.Ui("HUD").transform;
		var coinCounter = Kit.Label("CoinCounter", hud);
		coinCounter.text = "0";
		var combo = Kit.Label("ComboCounter", hud);
		combo.text = "X0";
		var gauge = Kit.Ui("FuelGauge", hud);
		gauge.AddComponent<Image>();
		var lerp = gauge.AddComponent<ImageLerp>();
		lerp.ImagesList = new List<Sprite>(Kit.Blanks("fuel", 5));
		// Maps the slider's 0 to 3 range onto 0 to 1, e.g. 1.5 gives 0.5.
		var fuel = Kit.Slider("FuelMeter", hud, v => lerp.Value = v / 3f);
		fuel.maxValue = 3f;

		var manager = Kit.Obj("GManager").AddComponent<GManager>();
		manager.Character = player;
		manager.FuelMeter = fuel;
		manager.ComboCounter = combo;
		manager.CoinCounter = coinCounter;
		manager.MainCamera = camera;
		manager.Chunks.Add(Chunk("ChunkA", new Vector2(0, -2), new Vector2(4, -2), new Vector2(8, -1.5f)));
		manager.Chunks.Add(Chunk("ChunkB", new Vector2(0, -2), new Vector2(6, -1.5f)));

		// Coins fly from the player to the coin icon.
		var target = Kit.Ui("CoinIcon", hud).GetComponent<RectTransform>();
		target.anchoredPosition = new Vector2(80, -80);
		var coin = Kit.Prefab("Coin");
		coin.AddComponent<RectTransform>();
		coin.AddComponent<Image>();
		var fly = coin.AddComponent<UIPositionTween>();
		// Copied after the icon's position is set, so the coins fly to (80, -80).
		fly.To = target.anchoredPosition;
		fly.easeType = EaseType.EaseInQuad;
		var reward = Kit.Ui("CoinsReward", hud).AddComponent<CoinsReward>();
		reward.Character = player;
		reward.GameCamera = camera;
		reward.Target = target;
		reward.CoinPrefab = coin;
		reward.SpawnRadius = 60;
		reward.SpawnRate = 10;
	}

	static GameObject Player()
	{
		var player = Kit.Obj("Player");
		var body = Kit.Body(player, RigidbodyType2D.Dynamic, Gravity);
		body.mass = 1;
		Kit.Box(player, 0.8f, 1);
		var look = Kit.Obj("Astronaut", player.transform);
		Kit.Art(look, 0.8f, 1);
		var jet = player.AddComponent<JetMan>();
		jet.Character = look;
		jet.Explosion = Kit.Obj("Explosion", player.transform).AddComponent<ParticleSystem>();
		jet.StartRocketForce = StartForce;
		jet.RocketForce = RocketForce;
		// Each rocket pushes against its x axis: the left one up and left, the right one up and right.
		jet.LeftRocket = Kit.Obj("LeftRocket", player.transform, -0.4f, -0.5f).transform;
		jet.LeftRocket.localRotation = Quaternion.Euler(0, 0, Cant - 90);
		jet.RightRocket = Kit.Obj("RightRocket", player.transform, 0.4f, -0.5f).transform;
		jet.RightRocket.localRotation = Quaternion.Euler(0, 0, -90 - Cant);
		return player;
	}

	// Platforms 2 wide with low rims (no friction here: the rims stop a slide), a start point above each.
	static GameObject Chunk(string name, params Vector2[] spots)
	{
		var chunk = Kit.Prefab(name);
		var data = chunk.AddComponent<ChunkData>();
		for (int i = 0; i < spots.Length; i++)
		{
			Vector2 p = spots[i];
			var platform = Kit.Obj("Platform" + i, chunk.transform, p.x, p.y);
			platform.layer = 8;
			Kit.Box(platform, 2, 0.5f);
			Kit.Body(platform, RigidbodyType2D.Static).mass = 1;
			Kit.Art(platform, 2, 0.5f);
			var landing = platform.AddComponent<LandingPlatform>();
			landing.Normal = Kit.Blank("platform", 2, 0.5f);
			landing.Error = Kit.Blank("platform_error", 2, 0.5f);
			landing.SuccessTrigger = Kit.Obj("SuccessTrigger", platform.transform, 0, 0.3f);
			landing.ErrorTrigger = Kit.Obj("ErrorTrigger", platform.transform, 0, 0.3f);
			// The 2 by 2 trigger centred 1.25 up spans 0.25 to 2.25, starting at the platform's
			// top.
			landing.SpeedDetector = Kit.Obj("SpeedDetector", platform.transform, 0, 1.25f);
			Kit.Box(landing.SpeedDetector, 2, 2, true);
			data.Platforms.Add(platform);
			// The platform top at 0.25 plus the 1-high player's half height gives 0.75, plus 0.01
			// of clearance.
			data.CharPositions.Add(Kit.Obj("CharPosition" + i, chunk.transform, p.x, p.y + 0.76f).transform);
			foreach (float side in new[] { -0.95f, 0.95f })
			{
				// Rims 0.1 wide at ±0.95 fill the platform's last 0.1 at each end; they span 0.25
				// to 0.45 in height, resting on the top.
				var rim = Kit.Obj("Rim", chunk.transform, p.x + side, p.y + 0.35f);
				rim.layer = 8;
				Kit.Box(rim, 0.1f, 0.2f);
			}
		}
		// One collectable per chunk, at (2, -0.6).
		var star = Kit.Obj("Collectable", chunk.transform, 2, -0.6f);
		Kit.Box(star, 0.6f, 0.6f, true);
		star.AddComponent<Collectable>();
		return chunk;
	}
}
