// The HUD and overlays of "Fishing Scene", seen by the HUD camera.
using UnityEngine;

public static partial class Scenes
{
	static HudScript Hud(GameObject root, Camera hudCamera, Camera menuCamera, GameScript game, OceanScript ocean)
	{
		Transform t = root.transform;
		HudScript hud = root.AddComponent<HudScript>();
		hud.m_HudCamera = hudCamera;
		hud.m_OceanScript = ocean;

		FrontEndPanelManager manager = root.AddComponent<FrontEndPanelManager>();
		manager.panelCameras = new[] { hudCamera };
		FrontEndPanel panel = Kit.Panel("HUDPanel", t);
		panel.m_DoNotActivateOrDeactivate = true;
		manager.Panels = new[] { panel };

		// Day text, score, timer and pause button all sit at y 470, at x -300, 200, 0 and 330.
		hud.dayText = Kit.Text("Day", t, -300, 470, "", 16);
		hud.m_ScoreText = Kit.Text("Score", t, 200, 470, "", 16);
		hud.m_GameTimer = Timer("Timer", t, 0, 470);
		hud.sunsetScript = Kit.Obj("Sunset", t, 0, 0).AddComponent<SunsetScript>();
		// The clip is registered on the sunset object's Animation under the name "Sunset", so it
		// is played by that name.
		hud.sunsetScript.gameObject.AddComponent<Animation>().AddClip(Kit.Clip("Sunset", 10), "Sunset");
		hud.m_PauseButton = Kit.Button("PauseButton", panel.transform, 330, 470, "pause").gameObject;
		// The pause button's collider is set to 90 by 70 with depth 10, the same size the palette
		// items use.
		hud.m_PauseButton.GetComponent<BoxCollider>().size = new Vector3(90, 70, 10);

		// The recast group hangs off the panel. Its root carries the wiggle clip, the button
		// carries its press clip, and the fill plane sits 40 pixels below, so all three move with
		// the root.
		hud.m_RecastButtonRoot = Kit.Obj("Recast", panel.transform, -300, -380);
		hud.m_RecastButtonRoot.AddComponent<Animation>().AddClip(new AnimationClip("WidgetItemWiggle", 1, true), "WidgetItemWiggle");
		// playAutomatically is turned off on these Animations so their clips run only when code
		// asks for them, not when the object starts.
		hud.m_RecastButtonRoot.animation.playAutomatically = false;
		hud.m_RecastButton = Kit.Button("RecastButton", hud.m_RecastButtonRoot.transform, 0, 0, "recast");
		hud.m_RecastButton.GetComponent<BoxCollider>().size = new Vector3(110, 70, 10);
		hud.m_RecastButton.gameObject.AddComponent<Animation>().clip = Kit.Clip("recast_press", 0.4f);
		hud.m_RecastButton.animation.playAutomatically = false;
		PlaneMesh fill = Kit.Plane("RecastFill", hud.m_RecastButtonRoot.transform, 0, -40, "recast_fill");
		// Width, Height and both actual sizes are all set to 100 before addMesh is called.
		fill.Width = fill.Height = fill.actualWidth = fill.actualHeight = 100;
		fill.addMesh();
		hud.m_RecastButtonMesh = fill.gameObject.AddComponent<RecastButtonMesh>();
		hud.m_RecastButtonText = Kit.Text("Recasts", hud.m_RecastButtonRoot.transform, 60, 30, "", 14);
		// Ready shows the recharge in white. Not ready shows it in mid grey: 0.5 on each colour
		// channel with full alpha.
		hud.m_RecastRechargeColourIsReady = Color.white;
		hud.m_RecastRechargeColourNotReady = new Color(0.5f, 0.5f, 0.5f, 1);

		// The daily catch strip starts at x -160. Its five catch items sit 110 pixels apart, at
		// local x 0, 110, 220, 330 and 440, so they span -160 to 280 from root. The items are not
		// kept in any field here.
		hud.m_DailyCatch = Kit.Obj("DailyCatch", t, -160, -465).AddComponent<DailyCatchScript>();
		for (int i = 0; i < 5; i++) CatchItem("CatchItem" + i, hud.m_DailyCatch.transform, i * 110, 0);
		// The palette gets the HUD camera; Palette lays out its three gadget items.
		hud.m_ItemPalette = Palette(t, hudCamera);

		// Only the level name message gets a hide clip. The other two pass null, so they carry
		// just their show clip.
		hud.m_LevelNameMessage = Message("LevelNameMessage", t, "level_name_show", "LevelNameMessageHide");
		hud.m_RecastNoMoreMoves = Message("RecastNoMoreMoves", t, "recast_no_moves", null);
		// A label keyed "no_more_moves" is added under this message, next to the empty Text that
		// Message already made.
		Kit.Label("Text", hud.m_RecastNoMoreMoves.transform, 0, 0, "no_more_moves", 20);
		hud.m_EndOfLevelMessage = Message("EndOfLevelMessage", t, "end_of_level_message", null);

		// The fade lists hold two objects (timer and palette), the day text's renderer, and a
		// day-text shadow drawn 2 pixels right of and 2 below the day text. The shadow exists only
		// in this list.
		hud.m_FindHUDMeshesForFade = new[] { hud.m_GameTimer.gameObject, hud.m_ItemPalette.gameObject };
		hud.m_HUDTextForFade = new[] { (MeshRenderer)hud.dayText.renderer };
		hud.m_HUDTextShadowForFade = new[] { Kit.Text("DayShadow", t, -298, 468, "", 16).GetComponent<MeshRenderer>() };

		// These builders need game: the intro copies game.fishes, and EndOfLevel uses
		// game.m_HUDCamera.
		hud.m_DailyCatchIntro = DailyCatchIntro(t, game);
		hud.m_Tutorial = Tutorial(t);
		hud.m_EndOfLevel = EndOfLevel(t, game);
		// Both overlays go under root, so the HUD camera sees them. Each button's texture key is
		// its name in lower case, e.g. "ReturnToMap" gives "returntomap".
		hud.m_EndOfGame = Overlay<EndOfGameScript>("EndOfGame", t, hudCamera, "end_of_game", "Buy", "ReturnToMap");
		hud.m_GameUnlicensed = Overlay<GameUnlicensedScript>("GameUnlicensed", t, hudCamera, "unlicensed", "Facebook", "ReturnToMap");
		// The menus root sits at the same x as the HUD root but on MenuLayer. The overlays under
		// it get the menu camera instead of the HUD camera.
		GameObject menus = Kit.Obj("Menus", null, HudX, 0);
		menus.layer = MenuLayer;
		// With four buttons, Overlay stacks them at y 150, 40, -70 and -180.
		hud.pauseMenu = Overlay<PauseMenuScript>("PauseMenu", menus.transform, menuCamera, "paused", "Continue", "Restart", "HowToPlay", "Quit");
		hud.pauseMenu.m_HelpScreenInGame = Overlay<HelpScreenScriptInGame>("HelpInGame", menus.transform, menuCamera, "how_to_play", "Back");
		hud.pauseMenu.m_HelpScreenInGame.m_HelpImage = Kit.Sprite("HelpImage", hud.pauseMenu.m_HelpScreenInGame.transform, 0, 150, "help");
		// The help screen is built and then switched off with all its children, so it starts
		// hidden; the loading screen below is treated the same way.
		hud.pauseMenu.m_HelpScreenInGame.gameObject.SetActiveRecursively(false);
		hud.m_LoadingScreen = Overlay<LoadingScript>("LoadingScreen", menus.transform, menuCamera, "loading");
		hud.m_LoadingScreen.gameObject.SetActiveRecursively(false);
		return hud;
	}

	/// <summary>
	/// Builds a clock. The outer object holds the looping warning sound and the pound clip. The
	/// inner "Shake" root carries the clock face, with minutes and seconds 20 pixels either side of
	/// its centre, so a shake moves face and digits together.
	/// </summary>
	static GameTimer Timer(string name, Transform parent, float x, float y)
	{
		GameObject go = Kit.Obj(name, parent, x, y);
		go.AddComponent<AudioSource>().clip = Kit.Sound("timer_warning");
		go.GetComponent<AudioSource>().loop = true;
		go.AddComponent<Animation>().clip = Kit.Clip("GameTimerPound", 0.5f);
		go.animation.playAutomatically = false;
		GameTimer timer = go.AddComponent<GameTimer>();
		timer.m_ShakeAnimRoot = Kit.Obj("Shake", go.transform, 0, 0);
		timer.m_BackgroundRenderer = Kit.Sprite("Clock", timer.m_ShakeAnimRoot.transform, 0, 0, "clock");
		timer.m_TimerTextMins = Kit.Text("Minutes", timer.m_ShakeAnimRoot.transform, -20, 0, "", 16);
		timer.m_TimerTextSecs = Kit.Text("Seconds", timer.m_ShakeAnimRoot.transform, 20, 0, "", 16);
		return timer;
	}

	/// <summary>
	/// Builds one catch slot: a 60 by 60 fish plane at its centre, an "x" at (30, -20), the count
	/// at (50, -20), and the count's shadow 2 pixels right and 2 down at (52, -22). Both the HUD
	/// strip and the daily catch intro use it.
	/// </summary>
	static CatchItemScript CatchItem(string name, Transform parent, float x, float y)
	{
		GameObject go = Kit.Obj(name, parent, x, y);
		go.AddComponent<Animation>().AddClip(Kit.Clip("CatchItemPound", 0.3f), "CatchItemPound");
		go.animation.playAutomatically = false;
		CatchItemScript item = go.AddComponent<CatchItemScript>();
		PlaneMesh fish = Kit.Plane("CatchFish", go.transform, 0, 0, "");
		fish.Width = fish.Height = fish.actualWidth = fish.actualHeight = 60;
		fish.addMesh();
		item.FishRenderer = fish.renderer;
		item.m_XTextMesh = Kit.Text("X", go.transform, 30, -20, "x", 12);
		item.m_TextMesh = Kit.Text("Count", go.transform, 50, -20, "", 14);
		item.m_TextShadowMesh = Kit.Text("CountShadow", go.transform, 52, -22, "", 14);
		return item;
	}

	/// <summary>
	/// Builds the three gadget items at (60, -380) from root, 120 pixels apart at local x 0, 120
	/// and 240. kinds and names are parallel arrays with the same pairs as the gadget prefabs in
	/// Fishing; e.g. index 1 is "AquaGrab" with GemType.Lazer.
	/// </summary>
	static ItemPaletteScript Palette(Transform parent, Camera hudCamera)
	{
		ItemPaletteScript palette = Kit.Obj("Palette", parent, 60, -380).AddComponent<ItemPaletteScript>();
		palette.m_Camera = hudCamera;
		GemType[] kinds = { GemType.Power, GemType.Lazer, GemType.Hyper };
		string[] names = { "PowerNet", "AquaGrab", "ElectroZapper" };
		palette.items = new ItemScript[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject go = Kit.Sprite(names[i], palette.transform, i * 120, 0, "").gameObject;
			// Each item gets a 90 by 70 collider, a wiggle clip that waits to be played, and a
			// charge count 40 right of and 40 below its centre.
			go.AddComponent<BoxCollider>().size = new Vector3(90, 70, 10);
			go.AddComponent<Animation>().AddClip(new AnimationClip("WidgetItemWiggle", 1, true), "WidgetItemWiggle");
			go.animation.playAutomatically = false;
			palette.items[i] = go.AddComponent<ItemScript>();
			palette.items[i].gemType = kinds[i];
			palette.items[i].m_CountText = Kit.Text("Charges", go.transform, 40, -40, "", 12);
		}
		return palette;
	}

	// A message that plays its clip when shown (and, where given, a clip that hides it)
	static GameObject Message(string name, Transform parent, string showClip, string hideClip)
	{
		// Every message sits 100 pixels above root's centre with an empty 24-point Text child. The
		// show clip becomes the Animation's default clip; the hide clip, if given, is added under
		// its own name.
		GameObject go = Kit.Obj(name, parent, 0, 100);
		Animation anim = go.AddComponent<Animation>();
		anim.clip = Kit.Clip(showClip, 2);
		if (hideClip != null) anim.AddClip(Kit.Clip(hideClip, 0.5f), hideClip);
		Kit.Text("Text", go.transform, 0, 0, "", 24);
		return go;
	}

	// An overlay with buttons: its own panel manager, which its OnEnable resets when it is shown
	static T Overlay<T>(string name, Transform parent, Camera hudCamera, string titleKey, params string[] buttons) where T : MonoBehaviour
	{
		// The overlay script, the manager and the panel are all added to the same GameObject.
		GameObject go = Kit.Obj(name, parent, 0, 0);
		T script = go.AddComponent<T>();
		FrontEndPanelManager manager = go.AddComponent<FrontEndPanelManager>();
		manager.panelCameras = new[] { hudCamera };
		FrontEndPanel panel = go.AddComponent<FrontEndPanel>();
		// The panel's collider is shrunk to zero size, so it covers no area, while each button
		// keeps its own collider.
		panel.GetComponent<BoxCollider>().size = Vector3.zero;
		panel.m_DoNotActivateOrDeactivate = true;
		manager.Panels = new[] { panel };
		Kit.Sprite("Backing", go.transform, 0, 0, "overlay_backing");
		Kit.Label("Title", go.transform, 0, 300, titleKey, 24);
		// Buttons stack down from y 150 in steps of 110. An empty buttons list, as EndOfLevel
		// passes, gives an overlay with only backing and title.
		for (int i = 0; i < buttons.Length; i++)
			Kit.Button(buttons[i], go.transform, 0, 150 - i * 110, buttons[i].ToLowerInvariant());
		return script;
	}

	/// <summary>
	/// Builds the start-of-day screen. It reads game.fishes, so the fish prefab root must already
	/// be set on game.
	/// </summary>
	static DailyCatchIntroScript DailyCatchIntro(Transform parent, GameScript game)
	{
		GameObject go = Kit.Obj("DailyCatchIntro", parent, 0, 0);
		DailyCatchIntroScript intro = go.AddComponent<DailyCatchIntroScript>();
		intro.m_Fish = game.fishes;
		intro.m_Background = Kit.Plane("Backing", go.transform, 0, 0, "daily_catch_backing");
		Kit.Label("Title", intro.m_Background.transform, 0, 350, "daily_catch", 24);
		intro.m_DayText = Kit.Text("Day", intro.m_Background.transform, 0, 280, "", 20);
		intro.m_BossPolaroid = Kit.Plane("BossPolaroid", go.transform, -200, 150, "");
		// Four boss textures are made, one per entry in bosses and in that order; LocationKeys
		// also has four entries.
		intro.m_BossPolaroidTextures = new Texture2D[4];
		string[] bosses = { "boss_vanessa", "boss_clawd", "boss_kilo", "boss_mctusk" };
		for (int i = 0; i < 4; i++) intro.m_BossPolaroidTextures[i] = new Texture2D(bosses[i]);
		intro.m_CatchItems = new CatchItemScript[5];
		// The five catch items sit at x -240, -120, 0, 120 and 240, centred on the intro.
		for (int i = 0; i < 5; i++) intro.m_CatchItems[i] = CatchItem("Catch" + i, go.transform, -240 + i * 120, 0);
		intro.m_LocationHelp = Kit.Sprite("LocationHelp", go.transform, 0, -200, "location_help");
		intro.m_BlackTex = new Texture2D("black");
		intro.m_ClickThroughSound = new SoundUtil.AudioClipAndVolume { m_AudioClip = Kit.Sound("click_through") };
		intro.m_FishStampedInSound = new SoundUtil.AudioClipAndVolume { m_AudioClip = Kit.Sound("fish_stamped") };
		// The intro has its own timer at (200, 150), separate from the HUD's timer.
		intro.m_GameTimer = Timer("IntroTimer", go.transform, 200, 150);
		Kit.Label("TapToStart", intro.m_Background.transform, 0, -350, "tap_to_start", 16);
		return intro;
	}

	/// <summary>
	/// Builds the tutorial overlay: slide-on and slide-off clips on its root, the character image
	/// two levels down, three speech bubbles, four speech lines, a help arrow, and then the table
	/// of tutorial steps.
	/// </summary>
	static TutorialHud Tutorial(Transform parent)
	{
		GameObject go = Kit.Obj("Tutorial", parent, 0, 0);
		go.AddComponent<Animation>().AddClip(Kit.Clip("TutorialSlideOn", 0.5f), "TutorialSlideOn");
		go.animation.AddClip(Kit.Clip("TutorialSlideOff", 0.5f), "TutorialSlideOff");
		go.animation.playAutomatically = false;
		TutorialHud tutorial = go.AddComponent<TutorialHud>();
		// The image sits under two nested transforms, so the root and the screen-edge child can
		// each be moved without touching the other.
		tutorial.m_PiccoloRoot = Kit.Obj("PenguinRoot", go.transform, -250, -250).transform;
		tutorial.m_PenguinScreenEdgePositioning = Kit.Obj("ScreenEdge", tutorial.m_PiccoloRoot, 0, 0).transform;
		tutorial.m_PenguinImage = Kit.Sprite("Penguin", tutorial.m_PenguinScreenEdgePositioning, 0, 0, "").gameObject;
		tutorial.m_PiccoloObjectsToActivate = new[] { tutorial.m_PenguinImage };
		tutorial.m_GrumbleNewMapText = Kit.Text("NewMap", go.transform, 0, 250, "", 20);
		tutorial.m_PiccoloGreatText = Kit.Text("Great", go.transform, 0, 250, "", 20);
		tutorial.m_PiccoloAudio = Looping("PenguinVoice", go.transform, "penguin_talks");
		tutorial.m_SpeechBubbles = new GameObject[3];
		// heights gives each speech bubble its y (300, -150 and 120), all at x 60. Each bubble has
		// a TextAnchor child 200 left of and 60 above its centre.
		float[] heights = { 300, -150, 120 };
		for (int i = 0; i < 3; i++)
		{
			tutorial.m_SpeechBubbles[i] = Kit.Sprite("SpeechBubble", go.transform, 60, heights[i], "speech_bubble").gameObject;
			Kit.Obj("TextAnchor", tutorial.m_SpeechBubbles[i].transform, -200, 60);
		}
		tutorial.m_SpeechText = Kit.Obj("Speech", go.transform, 0, 0).AddComponent<SpeechText>();
		tutorial.m_SpeechText.m_TextLineMeshes = new TextMesh[4];
		tutorial.m_SpeechText.m_TextLineShadowMeshes = new TextMesh[4];
		// The four speech lines are 40 pixels apart, at y 0, -40, -80 and -120.
		for (int i = 0; i < 4; i++) tutorial.m_SpeechText.m_TextLineMeshes[i] = Kit.Text("SpeechLine" + i, tutorial.m_SpeechText.transform, 0, -i * 40, "", 14);
		tutorial.m_HelpArrow = Kit.Sprite("HelpArrow", go.transform, 0, 0, "help_arrow").gameObject;

		// tap is shorthand for the most common close action. Each table entry gives one step its
		// first text key and how each of up to three texts is closed. Only the first entry has a
		// second text; the rest pass null, which Info turns into "".
		TutorialHud.eActionToClose tap = TutorialHud.eActionToClose.TapScreen;
		tutorial.m_TutorialInfo = new[]
		{
			Info(TutorialHud.eTutorialID.Tut00_StartOfFirstGame, "tut00_1", tap, "tut00_2", tap, null, tap),
			Info(TutorialHud.eTutorialID.Tut01_GadgetEarned, "tut01_1", TutorialHud.eActionToClose.GadgetPlacedInPot, null, tap, null, tap),
			Info(TutorialHud.eTutorialID.Tut02_GadgetLaunched, "tut02_1", TutorialHud.eActionToClose.GadgetActivated, null, tap, null, tap),
			Info(TutorialHud.eTutorialID.Tut03_MultipleMines, "tut03_1", tap, null, tap, null, tap),
			Info(TutorialHud.eTutorialID.Tut04_RecastIntro, "tut04_1", tap, null, tap, null, tap),
			Info(TutorialHud.eTutorialID.Tut03a_RecastEarned, "tut03a_1", tap, null, tap, null, tap),
			Info(TutorialHud.eTutorialID.Tut05_TrappedFish, "tut05_1", tap, null, tap, null, tap),
			Info(TutorialHud.eTutorialID.Tut06_FrozenFish, "tut06_1", tap, null, tap, null, tap),
			Info(TutorialHud.eTutorialID.Tut00a_BubblesHintAtAMatch, "tut00a_1", TutorialHud.eActionToClose.Delay, null, tap, null, tap),
			Info(TutorialHud.eTutorialID.Tut00b_DontForgetGadgets, "tut00b_1", tap, null, tap, null, tap),
			Info(TutorialHud.eTutorialID.EndOfLevel_Great, "end_great_1", TutorialHud.eActionToClose.Delay, null, tap, null, tap),
			Info(TutorialHud.eTutorialID.EndOfLevel_MapUnlocked, "end_newmap_1", tap, null, tap, null, tap),
		};
		return tutorial;
	}

	/// <summary>
	/// Fills in one tutorial step. Every step gets an empty m_TextBeforeClose, texture scale 1 and
	/// a 3 second close delay. Null second and third texts become "", so those fields are never
	/// null.
	/// </summary>
	static TutorialHud.TutorialInfo Info(TutorialHud.eTutorialID id, string text1, TutorialHud.eActionToClose close1, string text2, TutorialHud.eActionToClose close2, string text3, TutorialHud.eActionToClose close3)
	{
		TutorialHud.TutorialInfo info = new TutorialHud.TutorialInfo();
		info.m_TutorialID = id;
		info.m_Text = text1;
		info.m_ActionToClose1 = close1;
		info.m_Text2 = text2 ?? "";
		info.m_ActionToClose2 = close2;
		info.m_Text3 = text3 ?? "";
		info.m_ActionToClose3 = close3;
		info.m_TextBeforeClose = "";
		info.m_TextureScaleForLeftOfScreen = 1;
		info.m_CloseDelaySeconds = 3;
		// Only EndOfLevel_MapUnlocked uses the "grumble" texture; every other step uses "piccolo".
		info.m_PenguinTexture = new Texture2D(id == TutorialHud.eTutorialID.EndOfLevel_MapUnlocked ? "grumble" : "piccolo");
		return info;
	}

	/// <summary>
	/// Builds the end-of-day overlay through Overlay with no buttons, then adds its own parts. It
	/// reads game.m_HUDCamera, which must already be set on game.
	/// </summary>
	static EndOfLevelScript EndOfLevel(Transform parent, GameScript game)
	{
		EndOfLevelScript end = Overlay<EndOfLevelScript>("EndOfLevel", parent, game.m_HUDCamera, "end_of_day");
		Transform t = end.transform;
		end.m_GameScript = game;
		end.m_Background = Kit.Plane("Background", t, 0, 0, "end_of_day_backing");
		// The message mover sits 380 above centre. Its text transform is a child, so moving the
		// mover carries the text with it.
		end.m_EndOfLevelMessageAnim = Kit.Obj("MessageMove", t, 0, 380).AddComponent<Animation>();
		end.m_EndOfLevelMessageAnim.AddClip(Kit.Clip("EndOfLevelMessageMove", 0.5f), "EndOfLevelMessageMove");
		end.m_EndOfLevelMessageAnim.playAutomatically = false;
		end.m_EndOfLevelMessageTextTransform = Kit.Obj("MessageText", end.m_EndOfLevelMessageAnim.transform, 0, 0).transform;
		end.m_EndOfLevelMessageTextTransform.gameObject.AddComponent<AnimMaterialProperty>();
		end.m_LocationText = Kit.Text("Location", t, 0, 250, "", 20);
		end.m_DayText = Kit.Text("Day", t, 0, 210, "", 18);
		end.m_HighScoreRoot = Kit.Obj("HighScore", t, 0, 150);
		Kit.Label("Label", end.m_HighScoreRoot.transform, -150, 0, "high_score", 14);
		end.m_HighScore = Kit.Text("Score", end.m_HighScoreRoot.transform, 40, 0, "", 14);
		end.m_HighScoreTextAnim = end.m_HighScore.gameObject.AddComponent<Animation>();
		end.m_HighScoreTextAnim.clip = Kit.Clip("high_score_pulse", 0.3f);
		end.m_HighScoreTextAnim.playAutomatically = false;
		// The three high score stars start on "star_off", 30 pixels apart at x 0, 30 and 60, in a
		// group 200 right of the high score root. m_StarOn and m_StarOff are the two materials
		// they can take.
		GameObject highStars = Kit.Obj("HighScoreStars", end.m_HighScoreRoot.transform, 200, 0);
		end.m_HighScoreStarsAnim = highStars.AddComponent<Animation>();
		end.m_HighScoreStarsAnim.clip = Kit.Clip("high_score_stars", 0.3f);
		end.m_HighScoreStarsAnim.playAutomatically = false;
		end.m_StarOn = new Material("star_on");
		end.m_StarOff = new Material("star_off");
		end.m_HighScoreStars = new PlaneMesh[3];
		for (int i = 0; i < 3; i++) end.m_HighScoreStars[i] = Kit.Plane("HighStar" + i, highStars.transform, i * 30, 0, "star_off");
		end.m_ScoreSummaryRoot = Kit.Obj("Summary", t, 0, 0);
		string[] keys = { "summary_catch", "summary_time_bonus", "summary_gadget_bonus", "summary_total" };
		end.m_SummaryItemRoot = new GameObject[4];
		end.m_SummaryItemText = new TextMesh[4];
		end.m_SummaryItemScore = new TextMesh[4];
		for (int i = 0; i < 4; i++)
		{
			// Summary rows run down from y 80 in steps of 60 (80, 20, -40 and -100). Each has its
			// label on the left at -150 and its score on the right at 150.
			end.m_SummaryItemRoot[i] = Kit.Obj("SummaryItem" + i, end.m_ScoreSummaryRoot.transform, 0, 80 - i * 60);
			end.m_SummaryItemText[i] = Kit.Label("Label", end.m_SummaryItemRoot[i].transform, -150, 0, keys[i], 16);
			end.m_SummaryItemScore[i] = Kit.Text("Score", end.m_SummaryItemRoot[i].transform, 150, 0, "", 16);
		}
		end.m_ResultStars = new ResultStar[3];
		for (int i = 0; i < 3; i++)
		{
			// Result stars are 120 apart at x -120, 0 and 120, y -180. Each holds an on sprite and
			// an off sprite at the same spot, so whichever one shows decides the star's look.
			ResultStar star = Kit.Obj("ResultStar" + i, t, -120 + i * 120, -180).AddComponent<ResultStar>();
			star.m_StarOn = Kit.Sprite("StarOn", star.transform, 0, 0, "star_on").gameObject;
			star.m_StarOff = Kit.Sprite("StarOff", star.transform, 0, 0, "star_off").gameObject;
			end.m_ResultStars[i] = star;
		}
		end.m_CashSound = new SoundUtil.AudioClipAndVolume { m_AudioClip = Kit.Sound("cash") };
		end.m_StarSound = new SoundUtil.AudioClipAndVolume { m_AudioClip = Kit.Sound("star") };
		// This is the same mid grey as the recast button's not-ready colour.
		end.m_NoBonusColour = new Color(0.5f, 0.5f, 0.5f, 1);
		end.m_High5Root = Kit.Sprite("High5", t, 0, -250, "high5").gameObject;
		end.m_High5Anim = end.m_High5Root.AddComponent<Animation>();
		end.m_High5Anim.clip = Kit.Clip("high5", 1.5f);
		end.m_Confetti = Kit.Obj("Confetti", t, 0, 300).AddComponent<ParticleEmitter>();
		end.m_BottomButtons = Kit.Obj("Buttons", t, 0, -380);
		// Of the three bottom buttons at x -250, 0 and 250, only NextDay is kept in a field.
		Kit.Button("ReturnToMap", end.m_BottomButtons.transform, -250, 0, "return_to_map");
		Kit.Button("Retry", end.m_BottomButtons.transform, 0, 0, "retry");
		end.m_NextDayButton = Kit.Button("NextDay", end.m_BottomButtons.transform, 250, 0, "next_day");
		return end;
	}
}
