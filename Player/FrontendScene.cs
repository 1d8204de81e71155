// "Frontend Scene": the menus, in reference-screen pixels (768 x 1024, origin at the centre).
using UnityEngine;

public static partial class Scenes
{
	// The map: each location's title and how many days it has, as Levels.xml has them
	static readonly string[] LocationNames = { "loc_miamikeys", "loc_ciscopier", "loc_yellowsea", "loc_antarctic" };
	/// <summary>
	/// This array runs parallel to LocationNames. Index 0 has 4 days and each other location has 3,
	/// so the map shows 13 day markers in all.
	/// </summary>
	static readonly int[] DaysAtLocation = { 4, 3, 3, 3 };

	/// <summary>
	/// Builds the menu scene: a camera with the aspect script, the music manager, then one panel
	/// manager whose Panels array holds every menu panel in the order listed.
	/// </summary>
	public static void Frontend()
	{
		Kit.Start();

		Camera camera = Kit.Camera("Main Camera", 512, true);
		camera.gameObject.AddComponent<CameraAspectScript>();

		GameObject music = new GameObject("MusicMgr");
		AudioSource musicSource = music.AddComponent<AudioSource>();
		MusicMgr musicMgr = music.AddComponent<MusicMgr>();
		musicMgr.m_listAudioClips = new[] { Kit.Sound("music_menu"), Kit.Sound("music_miamikeys"), Kit.Sound("music_ciscopier"), Kit.Sound("music_yellowsea"), Kit.Sound("music_antarctic") };
		// The scene's music source holds the menu music and plays it on awake
		musicSource.clip = musicMgr.m_listAudioClips[0];
		musicSource.playOnAwake = true;

		// The manager sees through the one camera and gets the panel_change sound. Each panel is
		// built under its transform.
		FrontEndPanelManager manager = new GameObject("FrontEnd").AddComponent<FrontEndPanelManager>();
		manager.panelCameras = new[] { camera };
		manager.panelChangeSound = Kit.Sound("panel_change");
		Transform root = manager.transform;

		manager.Panels = new[]
		{
			MainMenuPanel(root),
			MapMenuPanel(root, camera),
			TextPanel(root, "HelpScreen", "help", "help_text"),
			TextPanel(root, "CreditsScreen", "credits", "credits_text"),
			OptionsPanel(root),
			HiScoresPanel(root),
			ProfileSelectPanel(root),
			LoadingPanel(root),
		};
	}

	/// <summary>
	/// Title at the top; four trophies 160 apart at x -240, -80, 80 and 240; five buttons down the
	/// middle; and an empty root for language buttons near the bottom.
	/// </summary>
	static FrontEndPanel MainMenuPanel(Transform root)
	{
		FrontEndPanel panel = Kit.Panel("MainMenu", root);
		Transform t = panel.transform;
		MainMenu menu = panel.gameObject.AddComponent<MainMenu>();
		Kit.Label("Title", t, 0, 400, "title", 24);
		menu.m_Trophies = new GameObject[4];
		for (int i = 0; i < 4; i++)
			menu.m_Trophies[i] = Kit.Sprite("Trophy" + i, t, -240 + i * 160, 280, "trophy").gameObject;
		menu.m_LanguageButtons = Kit.Obj("LanguageButtons", t, 0, -450);
		Kit.Button("Play", t, 0, 140, "play");
		Kit.Button("Help", t, 0, 40, "help");
		Kit.Button("Credits", t, 0, -60, "credits");
		Kit.Button("Options", t, 0, -160, "options");
		Kit.Button("Facebook", t, 0, -300, "facebook");
		return panel;
	}

	static FrontEndPanel MapMenuPanel(Transform root, Camera camera)
	{
		FrontEndPanel panel = Kit.Panel("MapMenu", root);
		Transform t = panel.transform;
		MapMenuScript map = panel.gameObject.AddComponent<MapMenuScript>();
		// pages is the SwipeablePages object the map script already holds; it is filled in place,
		// not replaced.
		SwipeablePages pages = map.m_Pages;
		pages.m_Camera = camera;
		// This page width of 768 matches the spacing MapPage uses, so page n starts at x n × 768.
		pages.m_fPageWidth = 768;
		pages.m_PagesParent = Kit.Obj("Pages", t, 0, 0).transform;
		pages.m_PageRefs = new GameObject[4];
		for (int location = 0; location < 4; location++)
			pages.m_PageRefs[location] = MapPage(pages.m_PagesParent, location);
		pages.m_PrevPageArrow = Kit.Button("ArrowBack", t, -300, -330, "arrow_back").gameObject;
		pages.m_NextPageArrow = Kit.Button("ArrowForward", t, 300, -330, "arrow_forward").gameObject;
		FrontEndButton back = Kit.Button("Back", t, 0, -440, "back");
		// Gives the pages component the colliders of both arrows and of the Back button.
		pages.m_NoDragOverButtonColliders = new[] { pages.m_PrevPageArrow.GetComponent<BoxCollider>(), pages.m_NextPageArrow.GetComponent<BoxCollider>(), back.GetComponent<BoxCollider>() };
		return panel;
	}

	/// <summary>
	/// Builds one swipeable page for a location, offset by its index times 768 (0, 768, 1536 or
	/// 2304). The page carries the location for both MapPage and MapDataDisplay, plus star and
	/// score texts with shadows 2 right and 2 down.
	/// </summary>
	static GameObject MapPage(Transform parent, int location)
	{
		GameObject page = Kit.Obj("MapPage" + location, parent, location * 768, 0);
		Transform t = page.transform;
		page.AddComponent<MapPage>().m_Location = (Settings.Locations)location;
		Kit.Label("Location", t, 0, 420, LocationNames[location], 24);

		MapDataDisplay display = page.AddComponent<MapDataDisplay>();
		display.MapLocation = (Settings.Locations)location;
		display.starMesh = Kit.Text("Stars", t, -200, 340, "", 16);
		display.starShadowMesh = Kit.Text("StarsShadow", t, -198, 338, "", 16);
		display.scoreMesh = Kit.Text("Score", t, 150, 340, "", 16);
		display.scoreShadowMesh = Kit.Text("ScoreShadow", t, 152, 338, "", 16);

		for (int day = 0; day < DaysAtLocation[location]; day++)
		{
			// Markers step 180 to the right per day from x -270 and zigzag between y 150 on even
			// days and -10 on odd ones. Day 0 is at (-270, 150), day 1 at (-90, -10), day 2 at
			// (90, 150) and day 3 at (270, -10).
			LocationMarkerScript marker = Kit.Button<LocationMarkerScript>("LocationMarker", t, -270 + day * 180, 150 - (day % 2) * 160, null);
			marker.GetComponent<BoxCollider>().size = new Vector3(120, 120, 10);
			// levelId counts from 0 within each location, and every marker starts locked.
			marker.levelId = day;
			marker.locked = true;
			marker.iconItem = Kit.Plane("Day" + (day + 1), marker.transform, 0, 0, "day_locked");
			// Up and down use the same material in each state. The locked one is whatever material
			// the new plane was given; the others are new materials.
			marker.lockedUpMaterial = marker.lockedDnMaterial = marker.iconItem.renderer.sharedMaterial;
			marker.availableUpMaterial = marker.availableDnMaterial = new Material("day_open");
			marker.completedUpMaterial = marker.completedDnMaterial = new Material("day_completed");
			// The label key is "day_0" followed by day + 1, giving "day_01" to "day_04"; a tenth
			// day would give "day_010".
			marker.textItem = Kit.Label("Label", marker.transform, 0, -80, "day_0" + (day + 1), 14);
			marker.errorSound = Kit.Sound("error");
			marker.downSound = Kit.Sound("button_down");
		}
		return page;
	}

	static FrontEndPanel TextPanel(Transform root, string name, string titleKey, string textKey)
	{
		FrontEndPanel panel = Kit.Panel(name, root);
		Kit.Label("Title", panel.transform, 0, 400, titleKey, 24);
		// A null textKey leaves a panel with only a title and Back; both callers pass a key.
		if (textKey != null) Kit.Label("Text", panel.transform, 0, 100, textKey, 14);
		Kit.Button("Back", panel.transform, 0, -440, "back");
		return panel;
	}

	static FrontEndPanel HiScoresPanel(Transform root)
	{
		FrontEndPanel panel = Kit.Panel("HiScores", root);
		Transform t = panel.transform;
		HiScoresScript hiScores = panel.gameObject.AddComponent<HiScoresScript>();
		Kit.Label("Title", t, 0, 420, "hiscores", 24);
		hiScores.m_TableTitle = Kit.Text("Table", t, 0, 360, "", 16);
		hiScores.m_Ranks = new TextMesh[10];
		hiScores.m_Names = new TextMesh[10];
		hiScores.m_Scores = new TextMesh[10];
		// Ten rows, 60 apart, run from y 280 down to -260, with rank, name and score columns at x
		// -250, -50 and 220.
		for (int row = 0; row < 10; row++)
		{
			hiScores.m_Ranks[row] = Kit.Text("Rank", t, -250, 280 - row * 60, "", 14);
			hiScores.m_Names[row] = Kit.Text("Name", t, -50, 280 - row * 60, "", 14);
			hiScores.m_Scores[row] = Kit.Text("Score", t, 220, 280 - row * 60, "", 14);
		}
		hiScores.m_PlayerRowMarker = Kit.Sprite("You", t, -330, 0, "you_marker").gameObject;
		GameObject table = Kit.Obj("TableArea", t, 0, 10);
		// The drag area is 700 by 600, centred at y 10, so it spans y -290 to 310 and covers all
		// ten rows.
		table.AddComponent<BoxCollider>().size = new Vector3(700, 600, 10);
		table.AddComponent<HiScoreTableDragScript>();
		Kit.Button("Todays", t, -200, -440, "todays");
		Kit.Button("Back", t, 200, -440, "back");
		return panel;
	}

	static FrontEndPanel OptionsPanel(Transform root)
	{
		FrontEndPanel panel = Kit.Panel("Options", root);
		Transform t = panel.transform;
		OptionsMenuScript options = panel.gameObject.AddComponent<OptionsMenuScript>();
		panel.gameObject.AddComponent<OptionsMenu>();
		Kit.Label("Title", t, 0, 400, "options", 24);

		// The 3D gems button carries the check box, with both of its states placed at the same
		// spot 150 right of the button.
		FrontEndButton gems = Kit.Button("3DGems", t, 0, 260, "3dgems");
		options.checkBox = gems.gameObject.AddComponent<CheckBoxScript>();
		options.checkBox.checkedState = Kit.Sprite("Checked", gems.transform, 150, 0, "box_checked").gameObject;
		options.checkBox.uncheckedState = Kit.Sprite("Unchecked", gems.transform, 150, 0, "box_unchecked").gameObject;

		FrontEndButton volume = Kit.Button("Volume", t, 0, 160, "volume");
		volume.gameObject.AddComponent<PlaneMesh>();
		volume.upMaterial = new Material("volume");
		VolumeScript volumeScript = volume.gameObject.AddComponent<VolumeScript>();
		volumeScript.m_VolumeTextures = new[] { new Texture2D("volume_on"), new Texture2D("volume_off") };
		// The note is made with no parent and switched off, then handed to the volume script as
		// PartcleCopy.
		GameObject note = Kit.Plane("MusicNote", null, 0, 0, "music_note").gameObject;
		note.active = false;
		volumeScript.PartcleCopy = note;
		volumeScript.particleTextures = new[] { new Texture2D("note_quaver"), new Texture2D("note_crotchet") };
		// Notes start 160 right of the button and head up at speeds of 40 to 80, with up to 20 of
		// sideways spread. NumberOfNotes is 3, EmitTime 0.5 and MusicNoteDeathTime 1.5.
		volumeScript.EmitPosition = new Vector3(160, 0, 0);
		volumeScript.Direction = Vector3.up;
		volumeScript.MaxDisplacement = new Vector3(20, 0, 0);
		volumeScript.EmitTime = 0.5f;
		volumeScript.MinSpeed = 40;
		volumeScript.MaxSpeed = 80;
		volumeScript.MusicNoteDeathTime = 1.5f;
		volumeScript.NumberOfNotes = 3;

		Kit.Button("HiScores", t, 0, 60, "hiscores");
		Kit.Button("Profiles", t, 0, -40, "profiles");
		Kit.Button("Credits", t, 0, -140, "credits");
		Kit.Button("Sound", t, 0, -240, "sound");
		Kit.Button("Back", t, 0, -440, "back");
		return panel;
	}

	static FrontEndPanel ProfileSelectPanel(Transform root)
	{
		FrontEndPanel panel = Kit.Panel("ProfileSelect", root);
		Transform t = panel.transform;
		ProfileSelectScript profiles = panel.gameObject.AddComponent<ProfileSelectScript>();
		Kit.Label("Title", t, 0, 400, "profiles", 24);
		// "MainMenu" is the name MainMenuPanel gives its panel.
		panel.defaultBack = "MainMenu";
		profiles.profileNames = new TextMesh[5];
		for (int i = 0; i < 5; i++)
		{
			// Five profile slots run down from y 260 in steps of 110 to -180. Each has no label
			// key and an empty name text.
			FrontEndButton slot = Kit.Button("Profile" + i, t, 0, 260 - i * 110, null);
			profiles.profileNames[i] = Kit.Text("Name", slot.transform, 0, 0, "", 16);
		}
		Kit.Button("Back", t, 0, -440, "back");
		return panel;
	}

	static FrontEndPanel LoadingPanel(Transform root)
	{
		FrontEndPanel panel = Kit.Panel("Loading", root);
		panel.gameObject.AddComponent<LoadingScript>().sceneToLoad = "[boss]";
		Kit.Label("Text", panel.transform, 0, 0, "loading", 24);
		return panel;
	}
}
