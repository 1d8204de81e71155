// "Fishing Scene": a day of fishing. The game world is seen by the main camera in reference-screen
// pixels around the origin; the HUD and its overlays by a HUD camera of their own, far to the side.
using UnityEngine;

public static partial class Scenes
{
	const int HudLayer = 8;
	const int MenuLayer = 9;
	const float HudX = 5000;
	static readonly string[] LocationKeys = { "miamikeys", "ciscopier", "yellowsea", "antarctic" };

	/// <summary>
	/// Builds the fishing scene in this order: three cameras, music, the ocean, the game object
	/// with its prefabs and effects, the HUD, and finally the links from game to HUD parts. Hud
	/// reads game.fishes and game.m_HUDCamera, so it must run after both are set.
	/// </summary>
	public static void Fishing()
	{
		Kit.Start();

		Camera gameCamera = Kit.Camera("Main Camera", 512, true);
		// This mask has every bit set except 8 and 9 (values 256 and 512), so the main camera
		// draws every layer but the HUD and menu layers.
		gameCamera.cullingMask = ~((1 << HudLayer) | (1 << MenuLayer));
		Camera hudCamera = Kit.Camera("HUD Camera", 512, false);
		// The HUD and menu cameras both stand at x 5000, the x of the HUD and menu roots, and each
		// draws only its own layer. Depths 1 and 2 put the HUD over the game and the menus over
		// the HUD.
		hudCamera.transform.position = new Vector3(HudX, 0, -100);
		hudCamera.depth = 1;
		hudCamera.cullingMask = 1 << HudLayer;
		// the pause menu, its help and the loading screen stay seen while the game's cameras are off
		Camera menuCamera = Kit.Camera("Menu Camera", 512, false);
		menuCamera.transform.position = new Vector3(HudX, 0, -100);
		menuCamera.depth = 2;
		menuCamera.cullingMask = 1 << MenuLayer;
		MusicManager();

		FishingScene scene = new GameObject("FishingScene").AddComponent<FishingScene>();
		OceanScript ocean = Ocean(scene.transform);

		// the HUD's scripts start before the game's, which shows the daily catch at its start
		GameObject hudRoot = Kit.Obj("HUD", null, HudX, 0);
		hudRoot.layer = HudLayer;
		GameObject gameObject = Kit.Obj("Game", scene.transform, 0, -20);
		GameScript game = gameObject.AddComponent<GameScript>();
		game.gameCamera = gameCamera;
		game.m_HUDCamera = hudCamera;
		// The menu camera is left out of this list.
		game.m_GameCameras = new[] { gameCamera, hudCamera };
		game.m_Ocean = ocean;
		// Ocean builds the backdrops before the game exists, so they get their game link here.
		// Passing true to GetComponentsInChildren includes inactive backdrops too.
		foreach (LocationBackdrop backdrop in ocean.GetComponentsInChildren<LocationBackdrop>(true)) backdrop.m_GameScript = game;
		game.m_Sounds = GameSounds();
		game.sfxScript = gameObject.AddComponent<SfxScript>();
		game.sfxScript.swapGemSound = Kit.Sound("swap");
		game.sfxScript.catchGemSound = Kit.Sound("catch");
		game.sfxScript.gemClink = Kit.Sound("clink");
		game.m_GemAliveNoScaleAnim = Kit.Clip("GemAliveNoScale", 2);

		game.fishes = Prefab("Fishes");
		// The fish prefabs take the GemType values 0 to 14 in order: Fish0 is value 0, Fish1 is
		// value 1, and so on.
		for (int i = 0; i < 15; i++) Gem("Fish" + i, game.fishes.transform, (GemType)i, game.sfxScript);
		game.items = Prefab("Gadgets");
		// These three names and types match the kinds and names arrays in Palette: PowerNet with
		// Power, AquaGrab with Lazer, ElectroZapper with Hyper.
		Gem("PowerNet", game.items.transform, GemType.Power, game.sfxScript);
		Gem("AquaGrab", game.items.transform, GemType.Lazer, game.sfxScript);
		Gem("ElectroZapper", game.items.transform, GemType.Hyper, game.sfxScript);
		GameObject frozen = Prefab("FrozenFish");
		game.frozenFish = new GemScript[15];
		// a fish frozen in an ice block is a rock to the board until the ice breaks
		for (int i = 0; i < 15; i++) game.frozenFish[i] = Gem("FrozenFish" + i, frozen.transform, GemType.Rock, game.sfxScript);
		game.bombObject = Bomb(game.items.transform, game.sfxScript);
		game.m_LevelItems = new LevelItems[4];
		// There is one LevelItems per location, in LocationKeys order. Each holds a single rock
		// prefab under its own prefab root named after the location, e.g. "Rocks_miamikeys" for
		// location 0.
		for (int location = 0; location < 4; location++)
		{
			game.m_LevelItems[location] = Kit.Obj("LevelItems_" + LocationKeys[location], scene.transform, 0, 0).AddComponent<LevelItems>();
			GameObject rocks = Prefab("Rocks_" + LocationKeys[location]);
			game.m_LevelItems[location].m_Rocks = new[] { Gem("Rock", rocks.transform, GemType.Rock, game.sfxScript) };
		}
		game.cellObject = Cell();
		game.scoreItem = ScorePopup();
		game.lightingBolt = Prefab("LightningBolt").AddComponent<LightningBolt>();
		game.boltMaterials = new[] { new Material("bolt_blue"), new Material("bolt_white") };
		game.m_PowerNetAnim = PowerNet();
		game.m_AquaGrabAnim = AquaGrab();
		game.hintEffect = Kit.Obj("Hint", scene.transform, 0, 0).AddComponent<ParticleEmitter>();
		game.hintEffect.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material("hint");
		// The hint effect starts inactive, and so does the cursor below.
		game.hintEffect.gameObject.active = false;
		game.cursor = Kit.Sprite("Cursor", scene.transform, 0, 0, "cursor").gameObject;
		game.cursor.active = false;
		game.m_LobsterPots = new LobsterPot[8];
		// Eight pots are made, one per column index, all at x 0, y 290, each with a 70 by 60
		// collider and a bobbing clip. This same array becomes the palette's slots further down.
		for (int col = 0; col < 8; col++)
		{
			LobsterPot pot = Kit.Sprite("Pot" + col, scene.transform, 0, 290, "pot").gameObject.AddComponent<LobsterPot>();
			pot.gameObject.AddComponent<BoxCollider>().size = new Vector3(70, 60, 10);
			pot.gameObject.AddComponent<Animation>().clip = new AnimationClip("pot_bob", 2, true);
			game.m_LobsterPots[col] = pot;
		}

		// The bobbing-up animation lives on the game object and uses the mine prefab.
		BombsBobbingUpAnim bombsBobbing = gameObject.AddComponent<BombsBobbingUpAnim>();
		bombsBobbing.m_BombItem = game.bombObject;
		bombsBobbing.m_BombAlphaMaterial = new Material("mine_alpha");
		game.BombsBobbingUpAnim = bombsBobbing;
		game.m_BombWarningSounds = BombWarnings(scene.transform);
		// The waves source loops. The gulls are made with random set to true, so their source does
		// not loop.
		game.m_AmbientSounds = new[] { Ambient(scene.transform, "ambient_waves", false), Ambient(scene.transform, "ambient_gulls", true) };
		game.Trawler = Trawler(scene.transform, game);

		// The scoring script is added to the HUD root before Hud runs. It gets its score text only
		// after Hud returns, because the text is made inside Hud.
		game.scoringScript = hudRoot.AddComponent<GameScoringScript>();
		game.hudScript = Hud(hudRoot, hudCamera, menuCamera, game, ocean);
		game.scoringScript.scoreText = game.hudScript.m_ScoreText;
		game.itemPalette = game.hudScript.m_ItemPalette;
		// The palette's slots and game.m_LobsterPots are the same array object, so a change to an
		// element through one is seen through the other.
		game.itemPalette.slots = game.m_LobsterPots;
		game.dailyCatch = game.hudScript.m_DailyCatch;
		// The daily catch shares the fish prefab root with the game.
		game.dailyCatch.fish = game.fishes;
	}

	/// <summary>
	/// Creates a new root object and hands it to Engine.MakePrefab; callers attach the prefab's
	/// parts under it after it returns.
	/// </summary>
	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		Engine.MakePrefab(go);
		return go;
	}

	static void MusicManager()
	{
		GameObject music = new GameObject("MusicMgr");
		music.AddComponent<AudioSource>();
		// Clip 0 is the menu music; clips 1 to 4 follow LocationKeys order.
		music.AddComponent<MusicMgr>().m_listAudioClips = new[] { Kit.Sound("music_menu"), Kit.Sound("music_miamikeys"), Kit.Sound("music_ciscopier"), Kit.Sound("music_yellowsea"), Kit.Sound("music_antarctic") };
	}

	/// <summary>
	/// Builds one backdrop per location under the ocean, in LocationKeys order. Each gets five sky
	/// textures, one per entry in times, named like "sky_miamikeys_morning".
	/// </summary>
	static OceanScript Ocean(Transform parent)
	{
		OceanScript ocean = Kit.Obj("Ocean", parent, 0, 0).AddComponent<OceanScript>();
		ocean.gameLevels = new GameObject[4];
		for (int location = 0; location < 4; location++)
		{
			GameObject level = Kit.Obj("Ocean_" + LocationKeys[location], ocean.transform, 0, 0);
			LocationBackdrop backdrop = level.AddComponent<LocationBackdrop>();
			backdrop.m_MeshRenderer = Kit.Sprite("Sky", level.transform, 0, 380, "").GetComponent<MeshRenderer>();
			// The sky keeps y 380 but is pushed back to z 50.
			backdrop.m_MeshRenderer.transform.localPosition = new Vector3(0, 380, 50);
			backdrop.m_BackdropTextures = new Texture2D[5];
			string[] times = { "morning", "noon", "afternoon", "evening", "sunset" };
			for (int i = 0; i < 5; i++) backdrop.m_BackdropTextures[i] = new Texture2D("sky_" + LocationKeys[location] + "_" + times[i]);
			ocean.gameLevels[location] = level;
		}
		return ocean;
	}

	// A fish, gadget, rock or frozen fish prefab: the flat image, the 3D model and the gadget glow
	static GemScript Gem(string name, Transform parent, GemType type, SfxScript sfx)
	{
		// Each gem uses its name twice: as the child's name, and lower-cased as the texture key,
		// with "_3d" added for the model. E.g. "PowerNet" gives "powernet" and "powernet_3d".
		GameObject go = Kit.Obj(name, parent, 0, 0);
		GemScript gem = go.AddComponent<GemScript>();
		gem.gemType = type;
		gem.sfxScript = sfx;
		gem.maxSwimSpeed = 900;
		gem.gemImage = Kit.Sprite(name, go.transform, 0, 0, name.ToLowerInvariant()).gameObject;
		gem.gemModel = Kit.Sprite(name, go.transform, 0, 0, name.ToLowerInvariant() + "_3d").gameObject;
		gem.powerGemEffect = Kit.Sprite("Glow", go.transform, 0, 0, "gadget_glow").gameObject;
		go.AddComponent<Animation>().playAutomatically = false;
		return gem;
	}

	/// <summary>
	/// The mine is an ordinary gem of type Bomb plus a BombWarning that gets the flat image's
	/// renderer and sprite animation. Its frame rates rise from 2 when safe to 6 in danger and 12
	/// when detonating.
	/// </summary>
	static GemScript Bomb(Transform items, SfxScript sfx)
	{
		GemScript bomb = Gem("Mine", items, GemType.Bomb, sfx);
		BombWarning warning = bomb.gameObject.AddComponent<BombWarning>();
		warning.m_Renderer = bomb.gemImage.GetComponent<MeshRenderer>();
		warning.m_SpriteAnim = bomb.gemImage.AddComponent<SpriteAnimation>();
		bomb.gemImage.AddComponent<AnimMaterialProperty>();
		warning.m_BombTexGreen = new Texture2D("mine_green");
		warning.m_BombTexRed = new Texture2D("mine_red");
		warning.m_DangerSound = Kit.Sound("mine_danger");
		warning.m_DetonateSound = Kit.Sound("mine_detonate");
		warning.m_FramesPerSecSafe = 2;
		warning.m_FramesPerSecDanger = 6;
		warning.m_FramesPerSecDetonate = 12;
		return bomb;
	}

	/// <summary>
	/// The cell prefab gets a 70 by 70 collider and three particle emitters: bubbles, splash and
	/// splash bubbles.
	/// </summary>
	static CellScript Cell()
	{
		GameObject go = Prefab("Cell");
		go.AddComponent<BoxCollider>().size = new Vector3(70, 70, 10);
		CellScript cell = go.AddComponent<CellScript>();
		cell.bubblesEffect = Kit.Obj("Bubbles", go.transform, 0, 0).AddComponent<ParticleEmitter>();
		cell.explodeEffect = Kit.Obj("Splash", go.transform, 0, 0).AddComponent<ParticleEmitter>();
		cell.explodeBubblesEffect = Kit.Obj("SplashBubbles", go.transform, 0, 0).AddComponent<ParticleEmitter>();
		return cell;
	}

	static ScoreItemScript ScorePopup()
	{
		GameObject go = Prefab("ScorePopup");
		go.AddComponent<TextMesh>().characterSize = 14;
		go.renderer.sharedMaterial = new Material("text");
		ScoreItemScript popup = go.AddComponent<ScoreItemScript>();
		popup.textMesh = go.GetComponent<TextMesh>();
		popup.endPos = Vector3.up;
		return popup;
	}

	static PowerNetAnim PowerNet()
	{
		GameObject go = Prefab("PowerNetAnim");
		Kit.Sprite("PowerNet", go.transform, 0, 0, "power_net");
		go.AddComponent<Animation>().clip = Kit.Clip("power_net", 0.8f);
		// The completion event is placed at 0.8, the same value passed to Kit.Clip for this clip.
		go.animation.clip.events.Add(new System.Collections.Generic.KeyValuePair<float, string>(0.8f, "PowerNetAnimComplete"));
		return go.AddComponent<PowerNetAnim>();
	}

	static AquaGrabAnim AquaGrab()
	{
		GameObject go = Prefab("AquaGrabAnim");
		AquaGrabAnim anim = go.AddComponent<AquaGrabAnim>();
		anim.m_Grabbers = new GameObject[4];
		anim.m_Arms = new PlaneMesh[4];
		// Four grabbers and four arms are made; index i of each array belongs together.
		for (int i = 0; i < 4; i++)
		{
			anim.m_Grabbers[i] = Kit.Sprite("Grabber" + i, go.transform, 0, 0, "aqua_grabber").gameObject;
			anim.m_Arms[i] = Kit.Plane("Arm" + i, go.transform, 0, 0, "aqua_arm");
		}
		return anim;
	}

	static BombWarningSounds BombWarnings(Transform parent)
	{
		BombWarningSounds sounds = Kit.Obj("BombWarningSounds", parent, 0, 0).AddComponent<BombWarningSounds>();
		sounds.m_BombWarningSound = Looping("MineWarning", sounds.transform, "mine_warning");
		sounds.m_BombExplosionImminentSound = Looping("MineImminent", sounds.transform, "mine_imminent");
		return sounds;
	}

	/// <summary>
	/// Returns the helper on an object whose AudioSource loops the named clip. It is used for the
	/// mine warnings and the tutorial voice.
	/// </summary>
	static AudioSourceHelper Looping(string name, Transform parent, string clip)
	{
		GameObject go = Kit.Obj(name, parent, 0, 0);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Kit.Sound(clip);
		source.loop = true;
		return go.AddComponent<AudioSourceHelper>();
	}

	/// <summary>
	/// The clip name also names the object. When random is true the source does not loop. The
	/// interval bounds of 4 and 9 are set either way.
	/// </summary>
	static AmbientSound Ambient(Transform parent, string clip, bool random)
	{
		GameObject go = Kit.Obj(clip, parent, 0, 0);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Kit.Sound(clip);
		source.loop = !random;
		AmbientSound ambient = go.AddComponent<AmbientSound>();
		ambient.m_bRandom = random;
		ambient.m_RandomIntervalMin = 4;
		ambient.m_RandomIntervalMax = 9;
		return ambient;
	}

	/// <summary>
	/// Builds the trawler 420 above centre: the boat with its two passengers, swear bubble and
	/// smoke, a separate sinking boat, an explosion prefab and a looping chugging sound.
	/// </summary>
	static TrawlerScript Trawler(Transform parent, GameScript game)
	{
		TrawlerScript trawler = Kit.Obj("Trawler", parent, 0, 420).AddComponent<TrawlerScript>();
		Transform t = trawler.transform;
		trawler.m_GameScript = game;
		trawler.m_Trawler = Kit.Sprite("Boat", t, 0, 0, "trawler").gameObject;
		trawler.m_TrawlerAnim = trawler.m_Trawler.AddComponent<Animation>();
		trawler.m_TrawlerAnim.playAutomatically = false;
		trawler.m_TrawlerAnim.AddClip(Kit.Clip("trawler_arrive", 2.5f), "trawler_arrive");
		trawler.m_TrawlerAnim.AddClip(Kit.Clip("trawler_leave", 2.5f), "trawler_leave");
		trawler.m_TrawlerAnim.AddClip(new AnimationClip("trawler_bob", 2, true), "trawler_bob");
		trawler.m_GrumbleAnim = Kit.Sprite("Grumble", trawler.m_Trawler.transform, -60, 40, "grumble").gameObject.AddComponent<Animation>();
		trawler.m_GrumbleAnim.AddClip(Kit.Clip("Piccolo_Idle02", 2), "Piccolo_Idle02");
		trawler.m_GrumbleAnim.AddClip(Kit.Clip("Piccolo_Celebrate", 2), "Piccolo_Celebrate");
		trawler.m_PiccoloAnim = Kit.Sprite("Piccolo", trawler.m_Trawler.transform, 60, 40, "piccolo").gameObject.AddComponent<Animation>();
		trawler.m_PiccoloAnim.AddClip(Kit.Clip("Grumble_Celebrate", 2), "Grumble_Celebrate");
		trawler.m_GrumbleSwearingMesh = Kit.Sprite("SwearBubble", trawler.m_Trawler.transform, -60, 110, "swear_bubble");
		trawler.m_GrumbleSwearingAnim = trawler.m_GrumbleSwearingMesh.gameObject.AddComponent<Animation>();
		trawler.m_GrumbleSwearingAnim.AddClip(Kit.Clip("Grumble swear bubble", 2), "Grumble swear bubble");
		trawler.m_TrawlerSmokeEmitter = Kit.Obj("Smoke", trawler.m_Trawler.transform, 80, 60).AddComponent<ParticleEmitter>();
		trawler.m_TrawlerSinking = Kit.Sprite("SinkingBoat", t, 0, 0, "trawler_sinking").gameObject;
		trawler.m_TrawlerSinkingAnim = trawler.m_TrawlerSinking.AddComponent<Animation>();
		trawler.m_TrawlerSinkingAnim.AddClip(Kit.Clip("Trawler_Sinking", 3), "Trawler_Sinking");
		trawler.m_SinkingPiccoloGogglesMesh = Kit.Sprite("Goggles", trawler.m_TrawlerSinking.transform, 0, 40, "goggles");
		GameObject explosion = Prefab("Explosion");
		explosion.AddComponent<MeshRenderer>().sharedMaterial = new Material("explosion");
		trawler.m_ExplosionPrefab = explosion.transform;
		// Three colours: white, then two warmer and darker tints.
		trawler.m_Colours = new[] { Color.white, new Color(1, 0.8f, 0.6f), new Color(0.8f, 0.5f, 0.4f) };
		GameObject chugging = Kit.Obj("Chugging", t, 0, 0);
		trawler.m_TrawlerChuggingAudio = chugging.AddComponent<AudioSource>();
		trawler.m_TrawlerChuggingAudio.clip = Kit.Sound("trawler_chugging");
		trawler.m_TrawlerChuggingAudio.loop = true;
		return trawler;
	}

	/// <summary>
	/// Uses reflection to fill every public field of type AudioClipAndVolume. Each gets the clip
	/// named by the field's name minus its first two characters, so a field m_X loads "X". Fields
	/// of other types, such as the m_MatchSounds array, are skipped by the loop and filled after
	/// it. A field name shorter than two characters would make Substring throw.
	/// </summary>
	static GameScript.Sounds GameSounds()
	{
		GameScript.Sounds sounds = new GameScript.Sounds();
		foreach (System.Reflection.FieldInfo f in typeof(GameScript.Sounds).GetFields())
		{
			if (f.FieldType == typeof(SoundUtil.AudioClipAndVolume))
				f.SetValue(sounds, new SoundUtil.AudioClipAndVolume { m_AudioClip = Kit.Sound(f.Name.Substring(2)) });
		}
		sounds.m_MatchSounds = new SoundUtil.AudioClipAndVolume[3];
		// Indices 0 to 2 load "Match1", "Match2" and "Match3".
		for (int i = 0; i < 3; i++) sounds.m_MatchSounds[i] = new SoundUtil.AudioClipAndVolume { m_AudioClip = Kit.Sound("Match" + (i + 1)) };
		return sounds;
	}
}
