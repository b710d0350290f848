/*
 * Runs three games headlessly through the Play host: each test starts a scene with a fixed seed,
 * advances time with Play.Do commands or Play.Until polls, and checks scene objects, texts,
 * rigidbodies and PlayerPrefs. Juego1, Juego2 and Juego3 are the breakout, jump and ladders games
 * named in the helpers' comments. Private members of the game classes are reached by reflection
 * through Call and Field. The class-wide score-server fixture takes posted scores before a jump
 * scene starts with its Url passed as --server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : IClassFixture<ScoreServerFixture>
{
	/// <summary>
	/// Only non-public instance members match; for a public or static name the lookup gives null,
	/// and Invoke or GetValue then throws NullReferenceException.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
	readonly ScoreServerFixture score;

	public GameTests(ScoreServerFixture score)
	{
		this.score = score;
	}

	/// <summary>
	/// The method must have one overload only, or GetMethod throws AmbiguousMatchException; the
	/// args must fit its parameter types.
	/// </summary>
	static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, Private).Invoke(target, args);
	}

	static object Field(object target, string name)
	{
		return target.GetType().GetField(name, Private).GetValue(target);
	}

	/// <summary>
	/// Queried afresh each call, so counts follow the level now loaded.
	/// </summary>
	static List<Block> Blocks()
	{
		return Play.Find("Blocks").GetComponentsInChildren<Block>().ToList();
	}

	/// <summary>
	/// An object counts as shown while Play.Find still returns it, so a lost life is checked by its
	/// Live icon no longer being found.
	/// </summary>
	static bool Shown(string name)
	{
		return Play.Find(name) != null;
	}

	// Breakout: a ball below y -135 is lost; once in play a life goes 3 s later and the ball respawns.
	static void LoseBall(BallController ball)
	{
		int lives = ball.hudManager.lives;
		ball.transform.position = new Vector3(0, -140, 0);
		Assert.True(Play.Until(() => ball.hudManager.lives < lives, 6.1f));
	}

	[Fact]
	public void BreakoutCountsDownScoresLosesLivesChangesLevelAndEnds()
	{
		// The fixed seed keeps the random draws the same on every run, which the exact counts and
		// scores below rely on.
		Play.Start("--scene", "Juego1", "--seed", "1");
		// A preset best of 1000 shows at the end that a lower final score leaves it as it is.
		PlayerPrefs.SetInt("MaxScoreGame1", 1000);
		var hud = Play.Get<HudManager>("HudManager");
		var ball = Play.Get<BallController>("Ball");
		Assert.True(Shown("Tutorial"));
		Assert.Equal(45, Blocks().Count);
		// Ticking ToggleShowAgain before closing the tutorial stores 1 under the tutorial key
		// checked next.
		Play.Do("toggle ToggleShowAgain", "click TutorialButton");
		Assert.False(Shown("Tutorial"));
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialRoberto"));
		Assert.Equal("3", Play.Text("CountDownText"));
		Play.Do("wait 3");
		Assert.Equal("", Play.Text("CountDownText"));
		Assert.Equal(RigidbodyType2D.Dynamic, ball.GetComponent<Rigidbody2D>().bodyType);

		// Within 0.1 s the paddle follows the pointer to world x 45.
		Play.Do("pointer 810 300", "wait 0.1");
		Assert.Equal(45f, Play.Find("paddle").transform.position.x);
		Assert.True(Play.Until(() => hud.score > 0, 3));
		Assert.Equal("10", Play.Text("ScoreText"));

		// After a loss the countdown restarts at "3" and one Live icon goes.
		LoseBall(ball);
		Assert.Equal(2, hud.lives);
		Assert.False(Shown("Live3"));
		Assert.True(Shown("Live2"));
		Assert.Equal("3", Play.Text("CountDownText"));

		int first = hud.level;
		// Type 9 blocks are skipped, since they never break; every other block gets as many hits
		// as it needs, and 1.1 s later a new level of 35 blocks is loaded.
		foreach (var block in Blocks().Where(b => b.type != 9))
			for (int hits = block.hits_required; hits > 0; hits--) block.SendMessage("HitBlock");
		Play.Do("wait 1.1");
		Assert.NotEqual(first, hud.level);
		Assert.Equal(35, Blocks().Count);
		Assert.True(ball.gameObject.activeSelf);

		// With two lives left, the first loss keeps the game going and the second ends it;
		// Play.Scene then reports GameOver and Juego1 both loaded.
		LoseBall(ball);
		Assert.False(Play.Scene("GameOver"));
		LoseBall(ball);
		Play.Do("wait 0.1");
		Assert.True(Play.Scene("GameOver"));
		Assert.True(Play.Scene("Juego1"));
		// 10 from the ball's block, then 42 single hits and 2 hard blocks of 3.
		Assert.Equal("490", Play.Text("ScoreText"));
		// The last score takes 490 while the best stays 1000, as 490 is lower.
		Assert.Equal(490, PlayerPrefs.GetInt("LastScoreGame1"));
		Assert.Equal(1000, PlayerPrefs.GetInt("MaxScoreGame1"));
	}

	/// <summary>
	/// Posts a setScore form to the fixture's sql.php and fails unless the reply holds "status":1;
	/// .Result blocks until the reply arrives.
	/// </summary>
	void PostScore(string nick, int points)
	{
		using (var client = new HttpClient())
		{
			var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "action", "setScore" }, { "game", "ObvonixJump" }, { "nick", nick }, { "score", points.ToString() } });
			Assert.Contains("\"status\":1", client.PostAsync(score.Server.Url + "sql.php", form).Result.Content.ReadAsStringAsync().Result);
		}
	}

	[Fact]
	public void JumpShowsOneMarkerPerHeightBouncesScoresTimesTenAndEndsOnAFall()
	{
		// Heights are score over ten, cut to whole numbers by the cast below: 457 and 450 both
		// land at 45, where only one marker, for 457, shows; 120 gives 12. Nicks show upper-cased.
		PostScore("ann", 457);
		PostScore("bob", 450);
		PostScore("cy", 120);
		Play.Start("--scene", "Juego2", "--seed", "1", "--server", score.Server.Url);
		// A preset best of 100 lets the final 120 replace it.
		PlayerPrefs.SetInt("MaxScoreGame2", 100);
		var player = Play.Find("Player");
		Play.Do("wait 0.1");
		var markers = EngineLoop.SceneObjects().Where(o => o.name == "NamePlace(Clone)" && o.activeInHierarchy)
			.Select(o => (int)o.transform.position.y + " " + o.GetComponentsInChildren<Text>()[0].text);
		Assert.Equal(new[] { "45 ANN", "12 CY" }, markers);

		Assert.True(Shown("Tutorial"));
		Play.Do("click TutorialButton");
		Assert.Equal("3", Play.Text("CountDownText"));
		// Still Static at 2.9 s and Dynamic by 3.0 s, so the player is freed as the countdown
		// ends.
		Play.Do("wait 2.9");
		Assert.Equal(RigidbodyType2D.Static, player.GetComponent<Rigidbody2D>().bodyType);
		Play.Do("wait 0.1");
		Assert.Equal("", Play.Text("CountDownText"));
		Assert.Equal(RigidbodyType2D.Dynamic, player.GetComponent<Rigidbody2D>().bodyType);

		// It lands on the first platform and bounces past y 1.
		Assert.True(Play.Until(() => Play.Text("ScoreText") != "0", 2));
		Assert.Equal("10", Play.Text("ScoreText"));
		// Tilting left for 0.2 s moves the player past x -1 and flips its x scale to -1.
		Play.Do("tilt -0.3", "wait 0.2", "tilt 0");
		Assert.True(player.transform.position.x < -1);
		Assert.Equal(-1f, player.transform.localScale.x);

		// At y 12.7 the whole height 12 times ten gives 120; the first bounce past y 1 gave 1 × 10
		// = 10.
		player.transform.position = new Vector3(0, 12.7f, 0);
		Play.Do("wait 0.05");
		Assert.Equal("120", Play.Text("ScoreText"));
		// Six units under the camera counts as a fall: the player is deactivated and GameOver
		// loads.
		player.transform.position = new Vector3(0, Camera.main.transform.position.y - 6, 0);
		Play.Do("wait 0.05");
		Assert.False(player.activeSelf);
		Assert.True(Play.Scene("GameOver"));
		Assert.True(Play.Scene("Juego2"));
		Assert.Equal(120, PlayerPrefs.GetInt("LastScoreGame2"));
		Assert.Equal(120, PlayerPrefs.GetInt("MaxScoreGame2"));
	}

	// Ladders: dropped over a minion, the character crosses its point trigger (10 points) and
	// lands on it: a life is lost 1.5 s later and the character is back at the start 2.5 s after.
	static void HopOntoMinion(GameObject pocoyo, int stage)
	{
		// The 0.3 s wait covers the 10 points of the trigger but not the life lost 1.5 s later.
		pocoyo.transform.position = Play.Find("Level" + stage + "/Minions/Minion").transform.position + new Vector3(0, 40, 0);
		Play.Do("wait 0.3");
	}

	[Fact]
	public void LaddersTimesMovesScoresOverMinionsAndEndsWithTheLastLife()
	{
		Play.Start("--scene", "Juego3", "--seed", "1");
		var pocoyo = Play.Find("Pocoyo");
		Assert.True(Shown("Tutorial"));
		Assert.Equal("03:00", Play.Text("TimerText"));
		// The timer starts only once the tutorial is closed: 03:00 before, 02:59 a second after.
		Play.Do("click TutorialButton", "wait 1");
		Assert.False(Shown("Tutorial"));
		Assert.Equal("02:59", Play.Text("TimerText"));

		float x = pocoyo.transform.position.x;
		Play.Do("click ButtonRight", "wait 0.5", "click ReleaseHorizontal", "wait 0.1");
		Assert.InRange(pocoyo.transform.position.x - x, 20f, 30f);

		HopOntoMinion(pocoyo, 1);
		Assert.Equal("10", Play.Text("ScoreText"));
		Play.Do("wait 1.5");
		Assert.False(Shown("Live3"));
		Assert.True(Shown("Live2"));
		// The hop's 10 points are taken back with the life, so the score returns to 0.
		Assert.Equal("0", Play.Text("ScoreText"));
		Play.Do("wait 2.5");
		// The respawn also resets the timer to 03:00.
		Assert.Equal(new Vector3(-290, -165, 0), pocoyo.transform.position);
		Assert.Equal("03:00", Play.Text("TimerText"));
		var look = pocoyo.GetComponent<SpriteRenderer>();
		// The sprite turns off within 1 s and is on again 2 s later.
		Assert.True(Play.Until(() => !look.enabled, 1));
		Play.Do("wait 2");
		Assert.True(look.enabled);

		HopOntoMinion(pocoyo, 1);
		// 4 s covers the 1.5 s loss and the 2.5 s respawn; the third hop needs only the 1.5 s loss
		// to end the game.
		Play.Do("wait 4");
		Assert.False(Shown("Live2"));
		HopOntoMinion(pocoyo, 1);
		Play.Do("wait 1.5");
		Assert.False(Shown("Live1"));
		Assert.True(Play.Scene("GameOver"));
		Assert.True(Play.Scene("Juego3"));
		// The last hop's 10 points are kept at game over and become both the last and the best
		// score.
		Assert.Equal(10, PlayerPrefs.GetInt("LastScoreGame3"));
		Assert.Equal(10, PlayerPrefs.GetInt("MaxScoreGame3"));
	}

	/// <summary>
	/// The tutorial is left open, so the ball is not yet in play.
	/// </summary>
	static BallController Ball()
	{
		Play.Start("--scene", "Juego1", "--seed", "1");
		return Play.Get<BallController>("Ball");
	}

	[Fact]
	public void BallBouncesByTheOffsetOverThirtySixAtLeastATenthAndStepsItsSpeed()
	{
		var ball = Ball();
		// Ball at x 30+offset over the paddle at x 30 gives offset/36, with a nonzero result
		// raised to at least 0.1 in size: 18 → 0.5, -27 → -0.75, 2 → 0.056 → 0.1, -3.5 → -0.097 →
		// -0.1.
		float Factor(float offset) => (float)Call(ball, "hitFactor", new Vector2(30 + offset, -100), new Vector2(30, -110));
		Assert.Equal(0f, Factor(0));
		Assert.Equal(0.1f, Factor(2));
		Assert.Equal(-0.1f, Factor(-3.5f));
		Assert.Equal(0.5f, Factor(18));
		Assert.Equal(-0.75f, Factor(-27));

		var steps = new List<float>();
		// Speeds climb 150, 180 and stop at 180 (speedType 3), then fall 120, 90 and stop at 90
		// (speedType 0).
		for (int i = 0; i < 3; i++) { ball.IncrementSpeed(); steps.Add(ball.speed); }
		Assert.Equal(new[] { 150f, 180f, 180f }, steps);
		Assert.Equal(3, ball.speedType);
		steps.Clear();
		for (int i = 0; i < 3; i++) { ball.ActivateSlowSpeed(); steps.Add(ball.speed); }
		Assert.Equal(new[] { 120f, 90f, 90f }, steps);
		Assert.Equal(0, ball.speedType);

		// In play the ball keeps the speed of its step, whatever it hits.
		Play.Do("click TutorialButton", "wait 3.1");
		Assert.Equal(90f, ball.GetComponent<Rigidbody2D>().velocity.magnitude, 2);
		ball.IncrementSpeed();
		Play.Do("wait 0.1");
		Assert.Equal(120f, ball.GetComponent<Rigidbody2D>().velocity.magnitude, 2);
	}

	[Fact]
	public void HardBlocksShowTheirHitsLeftAndUnbreakableOnesScoreButStay()
	{
		var hud = Ball().hudManager;
		hud.levelLoader.loadLevel(2);
		Play.Do("wait 0.1");
		// block_count counts only the blocks that are not type 9.
		Assert.Equal(Blocks().Count(b => b.type != 9), hud.levelLoader.block_count);
		var hard = Blocks().First(b => b.type == 8);
		var sprite = hard.GetComponent<SpriteRenderer>();
		// A type 8 block shows hardBlockSprites[1] after one hit and [0] after two; the third hit
		// hides it and turns off its collider without removing it, takes one from block_count and
		// brings the score to 3 × 10 = 30.
		hard.SendMessage("HitBlock");
		Assert.Same(hard.hardBlockSprites[1], sprite.sprite);
		hard.SendMessage("HitBlock");
		Assert.Same(hard.hardBlockSprites[0], sprite.sprite);
		Assert.True(sprite.enabled);
		int left = hud.levelLoader.block_count;
		hard.SendMessage("HitBlock");
		Assert.False(sprite.enabled);
		Assert.False(hard.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(left - 1, hud.levelLoader.block_count);
		Assert.Equal(30, hud.score);

		var wall = Blocks().First(b => b.type == 9);
		// Five hits on a type 9 block leave it whole a second later, showing
		// unbreakableBlockSprites[4], with block_count unchanged, yet each hit scores 10: 30 + 50
		// = 80.
		for (int i = 0; i < 5; i++) wall.SendMessage("HitBlock");
		Play.Do("wait 1");
		Assert.True(wall != null && wall.GetComponent<SpriteRenderer>().enabled && wall.GetComponent<BoxCollider2D>().enabled);
		Assert.Same(wall.unbreakableBlockSprites[4], wall.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(left - 1, hud.levelLoader.block_count);
		Assert.Equal(80, hud.score);
		Assert.Equal("80", Play.Text("ScoreText"));
	}

	[Fact]
	public void LevelsAreDrawnWithoutRepeatsAndPowerUpsAddLivesUpToFiveAndCloneBalls()
	{
		var hud = Ball().hudManager;
		var draws = new List<int> { hud.level };
		// The starting level and eight draws make three groups of three, each holding 1, 2 and 3
		// once, so no level repeats within a group.
		for (int i = 0; i < 8; i++) draws.Add((int)Call(hud, "ChooseLevel"));
		for (int pool = 0; pool < 9; pool += 3)
			Assert.Equal(new[] { 1, 2, 3 }, draws.Skip(pool).Take(3).OrderBy(l => l));

		var powerUps = hud.GetComponent<PowerUpManager>();
		// Three extra lives on top of 3 would make 6; lives stop at 5.
		for (int i = 0; i < 3; i++) powerUps.ActivatePowerUp(PowerUpManager.LIFE);
		Assert.Equal(5, hud.lives);
		Assert.True(Shown("Live5"));

		// MULTIBALL adds two clones tagged ballcloned, both moving up; nextLevel removes them.
		powerUps.ActivatePowerUp(PowerUpManager.MULTIBALL);
		Play.Do("wait 0.1");
		var clones = GameObject.FindGameObjectsWithTag("ballcloned");
		Assert.Equal(2, clones.Length);
		Assert.All(clones, c => Assert.True(c.GetComponent<Rigidbody2D>().velocity.y > 0));
		hud.nextLevel();
		Play.Do("wait 0.1");
		Assert.Empty(GameObject.FindGameObjectsWithTag("ballcloned"));
	}

	[Fact]
	public void AfterABreakableBlockComesARegularPlatformAndNoneFollowsAPowerUp()
	{
		Play.Start("--scene", "Juego2", "--seed", "1", "--server", score.Server.Url);
		var manager = Play.Get<PlatformManager>("PlatformManager");
		var platforms = Play.Find("Platforms").transform;
		// From y 200 up every platform that may have a breakable block gets one.
		Play.Find("Player").transform.position = new Vector3(0, 300, 0);
		// With these counter values the first call makes one platform that carries Invincibility.
		typeof(PlatformManager).GetField("invincibilityCounter", Private).SetValue(manager, 25);
		typeof(PlatformManager).GetField("platformsPowerUpCounter", Private).SetValue(manager, 0);
		var made = new List<List<Transform>>();
		for (int i = 0; i < 3; i++)
		{
			int before = platforms.childCount;
			manager.CreatePlatform();
			// The platforms a call added are the children past the count taken before it.
			made.Add(Enumerable.Range(before, platforms.childCount - before).Select(platforms.GetChild).ToList());
		}
		// A breakable platform has its own sprite hidden and its BreakableBlock child active.
		bool Breakable(Transform p) => !p.GetComponent<SpriteRenderer>().enabled && p.Find("BreakableBlock").gameObject.activeSelf;

		Assert.Single(made[0]);
		Assert.True(made[0][0].Find("Invincibility").gameObject.activeSelf);
		// Next come a regular platform 1 above the power-up one and a breakable one 0.5 above
		// that; the third call again pairs a regular one with a breakable one, placed 0.5 to 1.5
		// above the last breakable.
		Assert.Equal(new[] { false, true }, made[1].Select(Breakable));
		Assert.Equal(made[0][0].position.y + 1, made[1][0].position.y, 3);
		Assert.Equal(made[1][0].position.y + 0.5f, made[1][1].position.y, 3);
		Assert.Equal(new[] { false, true }, made[2].Select(Breakable));
		Assert.InRange(made[2][0].position.y - made[1][1].position.y, 0.5f, 1.5f);
	}

	// Jump, after the countdown: the player drops onto a platform that carries the named item.
	static GameObject LandOn(string item)
	{
		Play.Start("--scene", "Juego2", "--seed", "1");
		// The tutorial key is set before the scene reloads; the wait then passes the 3 s
		// countdown.
		PlayerPrefs.SetInt("tutorialPocoJump", 1);
		Play.Do("scene Juego2", "wait 3.1");
		// The fourth platform is made to look like a made one: for a breakable block its own
		// sprite is hidden, as Breakable above checks, and the item child is activated.
		var platform = Play.Find("Platforms").transform.GetChild(3).gameObject;
		platform.GetComponent<SpriteRenderer>().enabled = item != "BreakableBlock";
		platform.transform.Find(item).gameObject.SetActive(true);
		var player = Play.Find("Player");
		player.transform.position = platform.transform.position + new Vector3(0, 0.6f, 0);
		player.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -3);
		Play.Do("wait 0.1");
		return platform;
	}

	[Fact]
	public void PlatformsLeftByABreakOrAPowerUpAreReplaced()
	{
		var broken = LandOn("BreakableBlock");
		// The player is made Static; 4.2 s later the broken platform is destroyed and the platform
		// count is back to what it was.
		Play.Find("Player").GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
		int count = Play.Find("Platforms").transform.childCount;
		Play.Do("wait 4.2");
		Assert.True(broken == null);
		Assert.Equal(count, Play.Find("Platforms").transform.childCount);

		var boots = LandOn("Boots");
		// The boots go to the player, and the boots platform is destroyed within 8 s.
		Assert.True(Shown("Player/PlayerBoots"));
		Assert.True(Play.Until(() => boots == null, 8));
	}

	[Fact]
	public void PrizesScoreAHundredPlusTheSecondsLeftALostLifeClearsOnlyItsStageAndLivesLeftAddAHundredEach()
	{
		Play.Start("--scene", "Juego3", "--seed", "1");
		PlayerPrefs.SetInt("tutorialVirusKong", 1);
		Play.Do("scene Juego3", "wait 2");
		var pocoyo = Play.Find("Pocoyo");
		var character = pocoyo.GetComponent<Character>();
		int total = 0;
		// Each stage's Prize adds 100 plus the seconds left just before it, e.g. 175 s gives 275.
		for (int stage = 1; stage <= 3; stage++)
		{
			Assert.Equal(stage, character.level);
			if (stage == 3)
			{
				// In stage 3 a hop scores 10 and the lost life takes back only those 10; prizes
				// from earlier stages stay.
				HopOntoMinion(pocoyo, 3);
				Assert.Equal((total + 10).ToString(), Play.Text("ScoreText"));
				Play.Do("wait 4");
				Assert.Equal(total.ToString(), Play.Text("ScoreText"));
			}
			int seconds = (int)Field(character, "totalTime");
			Assert.InRange(seconds, 170, 179);
			pocoyo.transform.position = Play.Find("Level" + stage + "/Prize").transform.position;
			Play.Do("wait 0.05");
			total += 100 + seconds;
			Assert.Equal(total.ToString(), Play.Text("ScoreText"));
			Assert.False(Play.Scene("GameOver"));
			Play.Do("wait 5.1");
		}
		Assert.True(Play.Scene("GameOver"));
		// Two lives are left at the end, each adding 100: total + 200.
		Assert.Equal((total + 200).ToString(), Play.Text("ScoreText"));
		Assert.Equal(total + 200, PlayerPrefs.GetInt("LastScoreGame3"));
		Assert.Equal(total + 200, PlayerPrefs.GetInt("MaxScoreGame3"));
	}

	[Fact]
	public void FireAndLaserLastTheirTenSecondsWhileTheBlinkPulsesOnABackground()
	{
		var ball = Ball();
		var background = Play.Get<Background>("Background");
		Assert.Contains(background.GetComponent<SpriteRenderer>().sprite, background.backgrounds);
		Play.Do("click TutorialButton", "wait 3.1");
		var hud = ball.hudManager;
		var manager = Play.Get<PowerUpManager>("HudManager");
		manager.probability = 0;
		manager.ActivatePowerUp(PowerUpManager.FIRE);
		manager.ActivatePowerUp(PowerUpManager.LASER);
		Assert.True(Shown("Ball/Fire"));
		var alphas = new List<float>();
		// Samples the Blink alpha every 0.1 s for 4 s; it must reach 1 and be 0 in more than five
		// samples.
		for (int i = 0; i < 40; i++) { Play.Do("wait 0.1"); alphas.Add(Play.Get<CanvasGroup>("Blink").alpha); }
		Assert.Contains(1f, alphas);
		Assert.True(alphas.Count(a => a == 0f) > 5);
		Assert.True(Shown("Obstacle(Clone)"));

		var block = Blocks().OrderBy(b => b.transform.position.y).First();
		int count = hud.levelLoader.block_count, points = hud.score;
		// Set 7 under the lowest block, the ball breaks it within 0.05 s: sprite off, block_count
		// down by one, score unchanged.
		ball.transform.position = block.transform.position - new Vector3(0, 7, 0);
		Play.Do("wait 0.05");
		Assert.False(block.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(count - 1, hud.levelLoader.block_count);
		Assert.Equal(points, hud.score);
		Assert.True(Play.Until(() => Shown("Laser(Clone)"), 2));

		// By now at least 4 + 0.05 + 6.2 = 10.25 s have passed since FIRE, past its ten seconds.
		Play.Do("wait 6.2");
		Assert.False(Shown("Ball/Fire"));
		Assert.False(Shown("Blink"));
		Play.Do("wait 2.1");
		Assert.False(Shown("Laser(Clone)"));
		hud.nextLevel();
		Play.Do("wait 0.1");
		Assert.False(Shown("Obstacle(Clone)"));
	}

	// Steps onto the ladder at x on the floor whose top is at y, climbs once ladders can be taken
	// again, and jumps off.
	static void ClimbOnAndOff(GameObject pocoyo, float x, float y)
	{
		// The character starts 15 above the floor top and has 0.8 s to land before ButtonUp; 0.2 s
		// later it must be on the ladder.
		pocoyo.transform.position = new Vector3(x, y + 15, 0);
		Play.Do("wait 0.8", "click ButtonUp", "wait 0.2");
		Assert.True((bool)Field(pocoyo.GetComponent<Character>(), "laddering"));
		Play.Do("click ReleaseVertical", "click ButtonJump", "wait 0.1");
	}

	[Fact]
	public void BombsRollUntilFrozenAndPowerUpsSwapTheCharacterUntilTheirAnimationsEnd()
	{
		Play.Start("--scene", "Juego3", "--seed", "1");
		var pocoyo = Play.Find("Pocoyo");
		Play.Do("click TutorialButton", "wait 3.5");
		// The first bomb is found 3.5 s after the tutorial closes; half a second later it rolls at
		// 30 units a second in either direction.
		var bomb = Play.Find("BombOrigin(Clone)/Bomb");
		Play.Do("wait 0.5");
		Assert.Equal(30f, Mathf.Abs(bomb.GetComponent<Rigidbody2D>().velocity.x), 1);

		// PowerUp1 adds the Elly child and 50 points; climbing on and off the ladder then adds
		// nothing.
		pocoyo.transform.position = Play.Find("PowerUp1").transform.position;
		Play.Do("wait 0.1");
		Assert.True(Shown("Pocoyo/Elly"));
		Assert.Equal("50", Play.Text("ScoreText"));
		ClimbOnAndOff(pocoyo, -150, -90);
		Assert.Equal("50", Play.Text("ScoreText"));
		// A bomb rolled into the Elly form from 16 units away is hidden, and all three lives stay.
		bomb.transform.position = pocoyo.transform.position + new Vector3(16, 0, 0);
		bomb.GetComponent<Rigidbody2D>().velocity = new Vector2(-30, 0);
		Play.Do("wait 0.1");
		Assert.False(bomb.GetComponent<SpriteRenderer>().enabled);
		Assert.True(Shown("Live3"));
		// Ending the Elly animation removes the child and shows the character's own sprite again.
		Play.Do("send Elly EllyEndAnimation");
		Assert.False(Shown("Pocoyo/Elly"));
		Assert.True(pocoyo.GetComponent<SpriteRenderer>().enabled);

		// PowerUp2 adds the Pato child and 50 more points, 100 in all.
		pocoyo.transform.position = Play.Find("PowerUp2").transform.position;
		Play.Do("wait 0.1");
		Assert.True(Shown("Pocoyo/Pato"));
		Assert.Equal("100", Play.Text("ScoreText"));
		ClimbOnAndOff(pocoyo, 150, 0);
		Assert.Equal("100", Play.Text("ScoreText"));
		Play.Do("send Pato PatoyEndAnimation");
		Assert.False(Shown("Pocoyo/Pato"));

		// After 10 s a new bomb is fetched; once the character lands on a minion, that bomb's Bomb
		// component is off and its body no longer simulated.
		Play.Do("wait 10");
		var rolling = Play.Find("BombOrigin(Clone)/Bomb");
		HopOntoMinion(pocoyo, 1);
		Assert.False(rolling.GetComponent<Bomb>().enabled);
		Assert.False(rolling.GetComponent<Rigidbody2D>().simulated);
	}
}
