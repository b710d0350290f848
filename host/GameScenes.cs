/*
 * Builds the three mini-game scenes in code and registers each builder under its scene name, so
 * that loading Juego1, Juego2 or Juego3 runs that builder. Each builder makes the camera, sound
 * manager, canvas and world objects through SceneKit helpers, then sets component fields by hand.
 * Templates made with Prefab go to the managers that receive them. Hidden children are handed to
 * the components as fields. Fill runs after a component's other fields are set, so it only fills
 * AudioClip fields that are still empty. Ladders builds the tutorial panel before its stages
 * because Stage gives that panel to each minion.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Kit = SceneKit;

// The three mini-games: Juego1 (breakout), Juego2 (endless jump), Juego3 (ladders, minions and bombs).
public static class GameScenes
{
	/// <summary>
	/// Adds or overwrites the three entries. HostApp.Start calls this after EngineLoop.Reset and
	/// before it loads any scene by name.
	/// </summary>
	public static void Register()
	{
		EngineLoop.SceneBuilders["Juego1"] = Breakout;
		EngineLoop.SceneBuilders["Juego2"] = Jump;
		EngineLoop.SceneBuilders["Juego3"] = Ladders;
	}

	// An object with a blank sprite of its size; a box too when solid or trigger.
	static GameObject Thing(string name, Transform parent, float x, float y, float w, float h, bool box = true, bool trigger = false)
	{
		// The sprite comes first, then the optional collider; scenery calls pass box false so
		// nothing collides with it.
		var go = Kit.Obj(name, parent, x, y);
		Kit.Art(go, w, h);
		if (box) Kit.Box(go, w, h, trigger);
		return go;
	}

	/// <summary>
	/// Hidden objects never get a collider (box is false) and start inactive, so they appear only
	/// when something sets them active.
	/// </summary>
	static GameObject Hidden(string name, Transform parent, float x = 0, float y = 0, float w = 1, float h = 1)
	{
		var go = Thing(name, parent, x, y, w, h, false);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Unlike Thing, a template always gets a collider; the trigger flag makes it sense overlaps
	/// instead of colliding.
	/// </summary>
	static GameObject Prefab(string name, float w, float h, bool trigger = false)
	{
		var go = Kit.Prefab(name);
		Kit.Art(go, w, h);
		Kit.Box(go, w, h, trigger);
		return go;
	}

	// Gives every public AudioClip field a blank clip named after it, and the SoundsManager field the scene's.
	static void Fill(Component c, GameObject sounds)
	{
		// GetFields with no binding flags returns only public fields, so non-public clip fields
		// are left untouched.
		foreach (var field in c.GetType().GetFields())
		{
			// An already assigned clip is kept. A blank clip takes the field's name, e.g. the
			// field music1 gets a clip named music1, which Ladders then plays.
			if (field.FieldType == typeof(AudioClip) && field.GetValue(c) == null) field.SetValue(c, Kit.Clip(field.Name));
			// Matched by name alone, not by type, and set even when the field already holds a
			// value.
			if (field.Name == "SoundsManager") field.SetValue(c, sounds);
		}
	}

	/// <summary>
	/// Returns the sound manager so the caller can pass it to Fill; the music clip is made from the
	/// given name, not from a component field.
	/// </summary>
	static GameObject Music(string music)
	{
		var sounds = Kit.SoundsManager();
		sounds.GetComponent<Sounds>().PlayMusic(Kit.Clip(music));
		return sounds;
	}

	static GameObject[] Lives(Transform canvas, int count)
	{
		var lives = new GameObject[count];
		// Names are 1-based (Live1 to LiveN) while the array is 0-based, so lives[0] is Live1.
		for (int i = 0; i < count; i++) lives[i] = Kit.Ui("Live" + (i + 1), canvas).AddComponent<Image>().gameObject;
		return lives;
	}

	// The tutorial panel: its "do not show again" toggle and label, and the button that hides it.
	static GameObject Tutorial(Transform canvas, UnityAction hide, out Toggle toggle, out Text label)
	{
		var tutorial = Kit.Ui("Tutorial", canvas);
		toggle = Kit.Toggle("ToggleShowAgain", tutorial.transform);
		label = Kit.Label("ToggleShowAgainLabel", toggle.transform);
		// The button's listener is the caller's own hide method, so each game dismisses its own
		// panel.
		Kit.Button("TutorialButton", tutorial.transform, hide);
		// The panel starts inactive, and the toggle and label come back through the out
		// parameters.
		tutorial.SetActive(false);
		return tutorial;
	}

	// Breakout: a field 180 wide and 320 high around the origin; a ball below y -135 is lost.
	static void Breakout()
	{
		Kit.MainCamera(160);
		var sounds = Music("music_breakout");
		var canvas = Kit.Ui("Canvas").transform;
		var background = Thing("Background", null, 0, 0, 180, 320, false);
		background.AddComponent<Background>().backgrounds = Kit.Blanks("background", 3, 180, 320);
		// The walls sit just outside the 180-wide field: centres at ±95 with width 10 span 90 to
		// 100, and the top wall at 165 spans 160 to 170. There is no bottom wall, so the ball can
		// leave downward.
		Kit.Box(Kit.Obj("WallLeft", null, -95, 0), 10, 360);
		Kit.Box(Kit.Obj("WallRight", null, 95, 0), 10, 360);
		Kit.Box(Kit.Obj("WallTop", null, 0, 165), 200, 10);

		// The paddle's top is at -110 + 3 = -107, and the ball's bottom at -103 - 3 = -106, so the
		// ball starts 1 unit above it.
		var paddleGo = Thing("paddle", null, 0, -110, 36, 6);
		var paddle = paddleGo.AddComponent<PaddleController>();
		paddle.lostBallParticles = Kit.Obj("LostBallParticles", paddleGo.transform).AddComponent<ParticleSystem>();
		paddle.laser = Prefab("Laser", 2, 8, true);
		// Tagged so that tag checks can tell a laser shot from the ball.
		paddle.laser.tag = "laser";
		Kit.Body(paddle.laser, RigidbodyType2D.Kinematic, 0);

		var ballGo = Thing("Ball", null, 0, -103, 6, 6);
		ballGo.tag = "ball";
		// A bounciness of 1 keeps a bounce from damping the ball's speed.
		ballGo.GetComponent<BoxCollider2D>().sharedMaterial = new PhysicsMaterial2D { bounciness = 1f };
		Kit.Body(ballGo, RigidbodyType2D.Dynamic, 0);
		// Child 0: the fire ball's trigger, wider than the ball so it meets a block first.
		var fire = Kit.Obj("Fire", ballGo.transform);
		// It carries the same tag as the ball, so tag checks treat its hits as ball hits.
		fire.tag = "ball";
		Kit.Box(fire, 10, 10, true);
		// Starts inactive, so at first only the ball's own 6 by 6 box touches anything.
		fire.SetActive(false);
		var ball = ballGo.AddComponent<BallController>();

		// One object carries the loader, HUD, power-up and obstacle managers; they reach each
		// other only through the fields set below.
		var hudGo = Kit.Obj("HudManager");
		var loader = hudGo.AddComponent<LevelLoader>();
		var hud = hudGo.AddComponent<HudManager>();
		var powerUps = hudGo.AddComponent<PowerUpManager>();
		var obstacles = hudGo.AddComponent<ObstacleManager>();
		hud.scoreLabel = Kit.Label("ScoreText", canvas);
		hud.scoreLabel.text = "0";
		hud.countDownLabel = Kit.Label("CountDownText", canvas);
		var blink = Kit.Ui("Blink", canvas);
		blink.AddComponent<CanvasGroup>();
		var tween = blink.AddComponent<UIAlphaTween>();
		tween.duration = 0.5f;
		// The blink panel fades over 0.5 s through UIAlphaTween on its CanvasGroup, and the finish
		// event calls back into the HUD.
		tween.onFinish.AddListener(hud.BlinkFinished);
		blink.SetActive(false);
		hud.blink = blink;
		var lives = Lives(canvas, 5);
		hud.live1 = lives[0]; hud.live2 = lives[1]; hud.live3 = lives[2]; hud.live4 = lives[3]; hud.live5 = lives[4];
		hud.ball = ballGo;
		hud.ballsContainer = Kit.Obj("Balls").transform;
		hud.powerUpsContainer = Kit.Obj("PowerUps").transform;
		// Three levels, the same count as the background sprites made above.
		hud.totalLevels = 3;
		hud.paddleController = paddle;
		hud.obstacleManager = obstacles;
		// Runs after the HUD's references are set, so only its still-empty clip fields get blank
		// clips.
		Fill(hud, sounds);
		powerUps.hudManager = hud;

		obstacles.hudManager = hud;
		obstacles.obstacle = Prefab("Obstacle", 16, 6);
		obstacles.obstaclesContainer = Kit.Obj("Obstacles").transform;
		// The 120 by 80 obstacle area lies above the paddle at -110 and below the block rows that
		// start at 130.
		obstacles.areaMin = new Vector2(-60, -50);
		obstacles.areaMax = new Vector2(60, 30);

		var powerUp = Prefab("PowerUp", 10, 6, true);
		powerUp.tag = "powerup";
		Kit.Body(powerUp, RigidbodyType2D.Kinematic, 0);
		var kind = powerUp.AddComponent<PowerUp>();
		kind.powerUpManager = powerUps;
		// There is one blank sprite per PowerUpManager.KINDS, so the array's length follows the
		// number of kinds.
		kind.kindSprites = Kit.Blanks("powerup", PowerUpManager.KINDS, 10, 6);

		// Nine columns 20 apart from x -80; rows 10 apart from y 130.
		var blockGo = Prefab("Block", 18, 8);
		// The block template's particle child starts inactive.
		Kit.Obj("Particles", blockGo.transform).AddComponent<ParticleSystem>().gameObject.SetActive(false);
		var block = blockGo.AddComponent<Block>();
		block.PowerUpsContainer = hud.powerUpsContainer;
		block.hudManager = hud;
		block.powerUp = powerUp;
		block.powerUpManager = powerUps;
		// blockSprites and particleColor both have nine entries.
		block.blockSprites = Kit.Blanks("block", 9, 18, 8);
		block.hardBlockSprites = Kit.Blanks("hard", 2, 18, 8);
		block.unbreakableBlockSprites = Kit.Blanks("unbreakable", 5, 18, 8);
		block.particleColor = new[] { Color.red, Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta, Color.white, Color.gray, Color.black };
		Fill(block, sounds);
		loader.block = blockGo;
		loader.blocksContainer = Kit.Obj("Blocks").transform;
		// With 18-wide blocks 20 apart from x -80, the nine columns span -89 to 89. That is 1 unit
		// inside the walls' inner faces at ±90, with gaps of 2 between blocks.
		loader.origin = new Vector2(-80, 130);
		loader.spacing = new Vector2(20, 10);

		// Four speeds, rising by 30 from 90 to 180.
		ball.speed0 = 90; ball.speed1 = 120; ball.speed2 = 150; ball.speed3 = 180;
		ball.paddle = paddleGo;
		ball.hudManager = hud;
		// The sprite Art already gave the ball, kept beside a fireball sprite of the same 6 by 6
		// size.
		ball.normalBallImage = ballGo.GetComponent<SpriteRenderer>().sprite;
		ball.fireBallImage = Kit.Blank("fireball", 6, 6);
		ball.powerUpManager = powerUps;
		ball.obstacleManager = obstacles;
		Fill(ball, sounds);
		// Built last, after Fill. The out parameters write straight into the ball's public fields,
		// and the panel's button calls ball.HideTutorial.
		ball.tutorial = Tutorial(canvas, ball.HideTutorial, out ball.toggleShowAgain, out ball.toggleShowAgainLabel);
	}

	// Jump: a camera 10 high; tilt steers the player, platforms bounce it up.
	static void Jump()
	{
		var camera = Kit.MainCamera(5);
		var sounds = Music("music_jump");
		Kit.Connection();
		var canvas = Kit.Ui("Canvas").transform;
		Kit.Label("ScoreText", canvas).text = "0";
		var mask = Kit.Ui("Mask", canvas);
		// Starts hidden; the alien gets it below.
		mask.SetActive(false);

		var follow = camera.gameObject.AddComponent<CameraFollow>();
		// The 6 by 10 background spans y -5 to 5. The two 20-high space parts centred at 15 and 35
		// stack from 5 up to 45, right above it.
		follow.background = Thing("Background", null, 0, 0, 6, 10, false).transform;
		follow.sky = Thing("Sky", null, 0, 0, 6, 10, false).transform;
		follow.spacePart1 = Thing("SpacePart1", null, 0, 15, 6, 20, false).transform;
		follow.spacePart2 = Thing("SpacePart2", null, 0, 35, 6, 20, false).transform;
		follow.backgroundContainer = Kit.Obj("BackgroundContainer").transform;
		follow.backgroundSpeed = 1f;
		// The parallax layer moves at half the background speed.
		follow.parallaxSpeed = 0.5f;
		var decor = Kit.Obj("BackgroundManager").AddComponent<BackgroundManager>();
		decor.skySprites = Kit.Blanks("cloud", 3, 1, 0.5f);
		decor.spaceSprites = Kit.Blanks("star", 3, 0.3f, 0.3f);
		decor.backgroundContainer = follow.backgroundContainer;
		decor.numberOfElementsInTheSpace = 150;
		// The decoration template is hidden, with no collider.
		decor.decorationObject = Hidden("Decoration", null);

		// The player and what it carries (children shown by the power-ups).
		var playerGo = Thing("Player", null, 0, -2, 0.6f, 0.8f);
		playerGo.tag = "Player";
		Kit.Body(playerGo, RigidbodyType2D.Dynamic, 1.5f);
		var pt = playerGo.transform;
		// Offsets are relative to the 0.8-high player: boots at -0.4 sit at its bottom edge.
		var playerBoots = Hidden("PlayerBoots", pt, 0, -0.4f, 0.6f, 0.3f);
		var invincibilityPlayer = Hidden("InvincibilityPlayer", pt, 0, 0, 1, 1);
		var robertoInside = Hidden("RobertoInsidePlayer", pt, 0, 0.8f, 0.8f, 0.6f);
		// A Thing without a box and active itself, but shown only while its hidden parent is
		// active; the same holds for the cape.
		var robertoHeart = Thing("RobertoHeart", robertoInside.transform, 0, 0, 0.2f, 0.2f, false);
		var rocketInside = Hidden("RocketInsidePlayer", pt, 0, -0.4f, 0.8f, 1.6f);
		var superInside = Hidden("SuperpocoyoInsidePlayer", pt, 0, 0, 0.8f, 1);
		var cape = Thing("Cape", superInside.transform, 0, 0, 0.6f, 0.6f, false);
		var alienInside = Hidden("AlienInsidePlayer", pt, 0, 1, 1, 1);
		var particles = Kit.Obj("MovementParticles", pt).AddComponent<ParticleSystem>();
		var player = playerGo.AddComponent<Player>();
		player.normalDownSprite = playerGo.GetComponent<SpriteRenderer>().sprite;
		player.upSprite = Kit.Blank("PlayerUp", 0.6f, 0.8f);
		player.smallDownSprite = Kit.Blank("PlayerSmall", 0.6f, 0.8f);
		player.boots = playerBoots;
		player.invincibilityPlayer = invincibilityPlayer;
		var aliens = Kit.Obj("Aliens");
		player.aliensContainer = aliens;
		// The name place hangs under a separate NamePlaces root, not under the player, so it does
		// not inherit the player's transform.
		player.namePlace = Hidden("NamePlace", Kit.Obj("NamePlaces").transform, 0, 0, 2, 0.4f);
		Kit.Label("Nick", Kit.Obj("Board", player.namePlace.transform).transform);
		Fill(player, sounds);
		// The camera follows the player's transform, which was created above.
		follow.target = pt;

		var invincibility = Kit.Obj("InvincibilityManager");
		// The same invincibility child is also given to each platform and to the alien.
		invincibility.AddComponent<InvincibilityManager>().invincibilityPlayer = invincibilityPlayer;
		var platforms = Kit.Obj("Platforms");
		var manager = Kit.Obj("PlatformManager").AddComponent<PlatformManager>();

		// The platform template: one-way; each power-up a hidden child that PlatformManager finds by name.
		var platGo = Prefab("Platform", 1.2f, 0.3f);
		// The effector works on the collider that Prefab added to the template.
		platGo.AddComponent<PlatformEffector2D>();
		var t = platGo.transform;
		var p = platGo.AddComponent<Platform>();
		// Most children rest on the platform's top at 0.15: boots 0.4 high at 0.35 span 0.15 to
		// 0.55, and the rocket 1.5 high at 0.9 spans 0.15 to 1.65.
		p.boots = Hidden("Boots", t, 0, 0.35f, 0.4f, 0.4f);
		p.cannon = Hidden("Cannon", t, 0, 0.5f, 0.6f, 0.7f);
		p.particlesCannon = Kit.Obj("CannonParticles", p.cannon.transform).AddComponent<ParticleSystem>();
		// cannon_off is the sprite Art made; cannon_on is a separate blank of the same size.
		p.cannon_off = p.cannon.GetComponent<SpriteRenderer>().sprite;
		p.cannon_on = Kit.Blank("CannonOn", 0.6f, 0.7f);
		p.roberto = Hidden("Roberto", t, 0, 0.45f, 0.6f, 0.6f);
		p.particlesRoberto = Kit.Obj("RobertoParticles", p.roberto.transform).AddComponent<ParticleSystem>();
		p.rocket = Hidden("Rocket", t, 0, 0.9f, 0.6f, 1.5f);
		p.pocoyoInWindow = Hidden("PocoyoInWindow", p.rocket.transform, 0, 0.2f, 0.3f, 0.3f);
		p.particlesRocket = Kit.Obj("RocketParticles", p.rocket.transform).AddComponent<ParticleSystem>();
		p.superPocoyo = Hidden("Superpocoyo", t, 0, 0.5f, 0.5f, 0.7f);
		p.invincibility = Hidden("Invincibility", t, 0, 0.45f, 0.5f, 0.5f);
		var breakable = Hidden("BreakableBlock", t, 0, 0, 1.2f, 0.3f);
		// The two 0.6-wide halves at ±0.3 cover the 1.2-wide platform exactly, -0.6 to 0 and 0 to
		// 0.6. The breakable parent is kept only as their parent.
		p.LeftPieceBlock = Thing("LeftPiece", breakable.transform, -0.3f, 0, 0.6f, 0.3f, false);
		p.RightPieceBlock = Thing("RightPiece", breakable.transform, 0.3f, 0, 0.6f, 0.3f, false);
		// Each platform holds the player's children, so one platform copy can reach the player's
		// power-up visuals.
		p.player = playerGo;
		p.playerBoots = playerBoots;
		p.pocoyoInsideRocket = rocketInside;
		p.robertoHeart = robertoHeart;
		p.robertoInsidePlayer = robertoInside;
		p.superPocoyoInsidePocoyo = superInside;
		p.superPocoyoCape = cape;
		p.invincibilityPlayer = invincibilityPlayer;
		p.invincibilityManager = invincibility;
		p.manager = manager;
		p.particlesMovement = particles;
		// Runs after every reference is set, so only empty clip fields are filled.
		Fill(p, sounds);

		// The alien template: a trigger that abducts the player.
		var alienGo = Prefab("Alien", 1, 1, true);
		var alien = alienGo.AddComponent<Alien>();
		// The 1.5-high ray centred at -1 spans -1.75 to -0.25, overlapping the 1-high alien's
		// bottom at -0.5.
		alien.alienRay = Hidden("AlienRay", alienGo.transform, 0, -1, 0.8f, 1.5f);
		alien.pocoyoInsideRay = Thing("PocoyoInsideRay", alien.alienRay.transform, 0, -0.5f, 0.6f, 0.8f, false);
		alien.player = playerGo;
		alien.alienInsidePlayer = alienInside;
		alien.mask = mask;
		alien.platformsContainer = platforms;
		alien.invincibilityPlayer = invincibilityPlayer;
		Fill(alien, sounds);

		manager.platformPrefab = platGo;
		manager.alienPrefab = alienGo;
		manager.platformsContainer = platforms.transform;
		manager.aliensContainer = aliens.transform;
		manager.numberOfPlatforms = 12;
		// Three platform sprites, the same 1.2 by 0.3 size as the template.
		manager.platformSprites = Kit.Blanks("platform", 3, 1.2f, 0.3f);
		manager.countDownLabel = Kit.Label("CountDownText", canvas);
		manager.player = playerGo;
		Fill(manager, sounds);
		// The same tutorial wiring as Breakout, into the manager's fields.
		manager.tutorial = Tutorial(canvas, manager.HideTutorial, out manager.toggleShowAgain, out manager.toggleShowAgainLabel);
	}

	// Ladders: three stages 405 apart (Level1 at y 0), each with four floors 90 apart. Bombs roll right
	// on the top floor, zigzag down through the gaps and drop past the bottom floor, where the
	// minions walk. The character is 30 high: the walls by the drop let the 14-high bombs pass under.
	const float Floor0 = -180, Step = 90, Half = 345;
	/// <summary>
	/// Floor f runs from FloorLeft[f] to FloorRight[f], and the stretch left open up to a wall is a
	/// gap that bombs drop through. The top floor ends at 250, floor 2 starts at -250, floor 1 ends
	/// at 250 and floor 0 ends at 240, so the gaps go right, left, right, then right into the
	/// drain.
	/// </summary>
	static readonly float[] FloorLeft = { -Half, -Half, -250, -Half };
	static readonly float[] FloorRight = { 240, 250, Half, 250 };

	static void Ladders()
	{
		// Naming layer 10 first lets the "Ground" lookups below, and in Stage, resolve to it.
		LayerMask.SetLayerName(10, "Ground");
		var camera = Kit.MainCamera(210);
		// There is no Music call here; the clip played is the character's music1 after Fill.
		var sounds = Kit.SoundsManager();
		var canvas = Kit.Ui("Canvas").transform;
		var background = Thing("Background", null, 0, 0, 720, 480, false);

		// Floor0 + 15 is -165, so the 30-high character stands on floor 0's top at -180.
		var pocoyo = Thing("Pocoyo", null, -290, Floor0 + 15, 20, 30);
		pocoyo.tag = "Player";
		// A jump (force 4500 for a 1/60 s frame) rises 45 in about 1 s; Pato's (5500) rise 67 in about 1.2 s.
		Kit.Body(pocoyo, RigidbodyType2D.Dynamic, 36).mass = 0.42f;
		pocoyo.AddComponent<Animator>();
		// -15 is the character's feet.
		var groundCheck = Kit.Obj("GroundCheck", pocoyo.transform, 0, -15);
		var pato = Hidden("Pato", pocoyo.transform, 0, 0, 24, 30);
		pato.AddComponent<Animator>();
		pato.AddComponent<Pato>();
		var elly = Hidden("Elly", pocoyo.transform, 0, 0, 30, 34);
		elly.AddComponent<Animator>();
		elly.AddComponent<Elly>();
		var c = pocoyo.AddComponent<Character>();
		c.groundCheck = groundCheck.transform;
		// Ground, top and bottom checks all use the Ground layer.
		c.whatIsGround = c.whatIsBottom = c.whatIsTop = LayerMask.GetMask("Ground");
		c.pato = pato;
		c.elly = elly;
		// Captured right after placement, at (-290, -165).
		c.initialPosition = pocoyo.transform.position;
		c.mainCamera = camera.gameObject;
		Fill(c, sounds);
		// Played after Fill, which gives music1 its blank clip.
		sounds.GetComponent<Sounds>().PlayMusic(c.music1);

		var lives = Lives(canvas, 3);
		c.live1 = lives[0]; c.live2 = lives[1]; c.live3 = lives[2];
		c.scoreLabel = Kit.Label("ScoreText", canvas);
		c.scoreLabel.text = "0";
		c.timerText = Kit.Label("TimerText", canvas);
		c.dollEffect = Kit.Ui("DollEffect", canvas);
		c.dollEffect.SetActive(false);
		// Built before the stages, because Stage hands this panel to every minion.
		c.tutorial = Tutorial(canvas, c.HideTutorial, out c.toggleShowAgain, out c.toggleShowAgainLabel);
		// A click is one press or release.
		Kit.Button("ButtonLeft", canvas, c.PressLeftButton);
		Kit.Button("ButtonRight", canvas, c.PressRightButton);
		Kit.Button("ButtonUp", canvas, c.PressUpButton);
		Kit.Button("ButtonDown", canvas, c.PressDownButton);
		Kit.Button("ButtonJump", canvas, c.PressJumpButton);
		// Release buttons end horizontal or vertical input separately from the press buttons.
		Kit.Button("ReleaseHorizontal", canvas, c.ReleaseHorizontalButton);
		Kit.Button("ReleaseVertical", canvas, c.ReleaseVerticalButton);

		var levels = new GameObject[3];
		c.minionsContainer = new Transform[3];
		c.bombsContainer = new Transform[3];
		for (int i = 0; i < 3; i++)
			levels[i] = Stage(i + 1, sounds, c.tutorial, out c.minionsContainer[i], out c.bombsContainer[i]);
		c.level1 = levels[0]; c.level2 = levels[1]; c.level3 = levels[2];

		var follow = camera.gameObject.AddComponent<CameraFollowCharacter>();
		follow.character = pocoyo.transform;
		follow.background = background.transform;
		follow.levelMovementSpeed = 0.25f;
		follow.backgroundMovementSpeed = 0.1f;
		// One limit per stage, all zero.
		follow.limitPositionY = new[] { Vector2.zero, Vector2.zero, Vector2.zero };
	}

	static GameObject Stage(int n, GameObject sounds, GameObject tutorial, out Transform minions, out Transform bombs)
	{
		// Stages sit at y 0, 405 and 810 for n from 1 to 3.
		var level = Kit.Obj("Level" + n, null, 0, 405 * (n - 1)).transform;
		int ground = LayerMask.NameToLayer("Ground");
		for (int f = 0; f < 4; f++)
		{
			// Floor tops are at -180, -90, 0 and 90. Each box is 10 thick and centred 5 below, so
			// its upper surface is exactly top; for f 2 the box is centred at x 47.5 and is 595
			// wide.
			float top = Floor0 + f * Step;
			Thing("Floor" + f, level, (FloorLeft[f] + FloorRight[f]) / 2, top - 5, FloorRight[f] - FloorLeft[f], 10).layer = ground;
			// Three ladders, one between each pair of floors, at x 150, -150 and 150.
			if (f < 3) Ladder(level, f % 2 == 0 ? 150 : -150, top, top + Step);
		}
		// Turning points, 12 high so that the point triggers above bombs and minions never enter them
		// (a second enter would turn them back): minions walk between the first two, clear of the start
		// and of the first ladder; bombs turn at the walls.
		Limit(level, -160, Floor0); Limit(level, 110, Floor0); Limit(level, -335, Floor0 + Step); Limit(level, 335, Floor0 + 2 * Step);
		// The walls' inner faces are at ±345, the floor ends; each wall is centred at -55 with
		// height 530, so it spans -320 to 210 and also encloses the drain.
		Kit.Box(Kit.Obj("WallLeft", level, -Half - 5, -55), 10, 530);
		Kit.Box(Kit.Obj("WallRight", level, Half + 5, -55), 10, 530);
		// Drained bombs roll back under the bottom floor, out of sight, and line up against the left wall.
		Kit.Box(Kit.Obj("DrainFloor", level, 0, Floor0 - 125), 2 * Half, 10);
		// Floor0 - 120 is -300, the drain floor's surface, so this limit rests on it.
		Limit(level, 335, Floor0 - 120);
		// It spans y -180 to -100 at x 240 to 250, standing on floor 0's right end.
		Kit.Box(Kit.Obj("DrainWall", level, 245, Floor0 + 40), 10, 80);
		// It spans -70 to -10 over floor 1's top at -90, a 20-high gap: a 14-high bomb rolls
		// under, a 30-high character does not.
		Kit.Box(Kit.Obj("DrainRail", level, 245, Floor0 + Step + 50), 10, 60);
		// It spans 110 to 160 over the top floor at 90, the same 20-high gap.
		Kit.Box(Kit.Obj("PrizeWall", level, 245, Floor0 + 3 * Step + 45), 10, 50);

		// Centred 20 above the top floor at 90, so the 40-high virus stands on it.
		var virus = Thing("Virus", level, -300, Floor0 + 3 * Step + 20, 40, 40, false);
		virus.AddComponent<Animator>();
		var spawner = virus.AddComponent<Virus>();
		Fill(spawner, sounds);

		// Child 0 of the bombs: the hidden bomb that the virus copies.
		bombs = Kit.Obj("Bombs", level).transform;
		// At y 97 the 14-high bomb spans 90 to 104, resting on the top floor.
		spawner.bombOrigin = Kit.Obj("BombOrigin", bombs, -270, Floor0 + 3 * Step + 7);
		var bomb = Thing("Bomb", spawner.bombOrigin.transform, 0, 0, 14, 14);
		bomb.tag = "bomb";
		Kit.Body(bomb, RigidbodyType2D.Dynamic, 7);
		bomb.AddComponent<Bomb>();
		// The trigger is 38 high, centred 44 above a bomb whose centre is 7 over its floor, so it
		// spans 32 to 70 above that floor, just over the 30-high character's head.
		Kit.Box(Kit.Obj("BombPoint", bomb.transform, 0, 44), 12, 38, true).gameObject.AddComponent<BombPoint>();
		Hidden("Explosion", bomb.transform, 0, 0, 30, 30);
		// Deactivating the origin hides the template bomb together with its children.
		spawner.bombOrigin.SetActive(false);

		minions = Kit.Obj("Minions", level).transform;
		// One minion on the first stage and two on later ones, at x 0 and -100. Each is 24 high,
		// centred 12 above floor 0.
		for (int m = 0; m < (n == 1 ? 1 : 2); m++)
		{
			var minion = Thing("Minion", minions, -100 * m, Floor0 + 12, 24, 24);
			minion.tag = "minion";
			Kit.Body(minion, RigidbodyType2D.Dynamic, 7);
			minion.AddComponent<Minion>().tutorial = tutorial;
			// As with bombs, centre 12 plus 39 minus 19 puts this trigger at 32 to 70 above the
			// floor.
			Kit.Box(Kit.Obj("MinionPoint", minion.transform, 0, 39), 16, 38, true).gameObject.AddComponent<MinionPoint>();
		}

		Thing("Prize", level, 200, Floor0 + 3 * Step + 15, 20, 30, true, true);
		Thing("PowerUp1", level, -60, Floor0 + Step + 12, 20, 24, true, true);
		Thing("PowerUp2", level, 0, Floor0 + 2 * Step + 12, 20, 24, true, true);
		// Only the first stage starts active.
		if (n > 1) level.gameObject.SetActive(false);
		return level.gameObject;
	}

	static void Limit(Transform level, float x, float floor)
	{
		// A 10 by 12 trigger whose bottom rests on the given floor surface.
		Kit.Box(Kit.Obj("Limit", level, x, floor + 6), 10, 12, true);
	}

	// A ladder trigger from just under the character's top when it stands below, to just over the floor above.
	static void Ladder(Transform level, float x, float bottom, float top)
	{
		// For floor 0, bottom -180 and top -90 give low -151 and high -88, a trigger 63 high. The
		// standing character's top at -150 is 1 unit inside it.
		float low = bottom + 29, high = top + 2;
		Thing("Ladder", level, x, (low + high) / 2, 16, high - low, true, true);
	}
}
