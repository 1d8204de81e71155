// "Boss Scene" (the comic before a location's first day) and the four boss dialogue scenes.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the comic scene in code. It makes two cameras, a BossScene holding four locations'
	/// nine-frame comic pages, and a ComicCameraAnim with ten camera stops over a page. It also
	/// sets up the comic sound lists.
	/// </summary>
	public static void BossComic()
	{
		Kit.Start();
		Camera comicCamera = Kit.Camera("Comic Camera", 350, true);
		comicCamera.enabled = false;
		Camera loadingCamera = Kit.Camera("Loading Camera", 512, false);
		// The loading camera and the LoadingScreen label both sit at y -5000, far below the comic
		// pages around the origin, so the two views never overlap.
		loadingCamera.transform.position = new Vector3(0, -5000, -100);
		Kit.Label("Loading", Kit.Obj("LoadingScreen", null, 0, -5000).transform, 0, 0, "loading", 24);

		BossScene boss = new GameObject("BossScene").AddComponent<BossScene>();
		boss.m_ComicCamera = comicCamera;
		boss.m_LoadingCamera = loadingCamera;
		// BossScene and the ComicCameraAnim below share this one ComicStripMeshes, and both are
		// given the same comic camera.
		boss.m_ComicMeshes = boss.gameObject.AddComponent<ComicStripMeshes>();
		boss.m_ComicMeshes.m_BlackTex = new Texture2D("black");
		// The names must follow the order of Settings.Locations, because index i is cast to that
		// enum: 0 is vanessa, 3 is mctusk.
		string[] comics = { "vanessa", "clawd", "kilo", "mctusk" };
		boss.m_ComicMeshes.m_LocationComics = new ComicStripMeshes.ComicMeshList[4];
		for (int location = 0; location < 4; location++)
		{
			ComicStripMeshes.ComicMeshList pages = new ComicStripMeshes.ComicMeshList();
			pages.m_Location = (Settings.Locations)location;
			pages.m_TexNameColour = "comic_" + comics[location];
			pages.m_TexNameBW = "comic_" + comics[location] + "_bw";
			pages.m_FrameMeshesRoot = Kit.Obj("Comic_" + comics[location], boss.transform, 0, 0);
			pages.m_FrameMeshes = new MeshRenderer[9];
			// The frames form a 3 by 3 grid 500 units apart. For example, frame 0 sits at (-500,
			// 500), frame 4 at (0, 0) and frame 8 at (500, -500).
			for (int frame = 0; frame < 9; frame++)
				pages.m_FrameMeshes[frame] = Kit.Sprite("Frame" + (frame + 1), pages.m_FrameMeshesRoot.transform, (frame % 3 - 1) * 500, (1 - frame / 3) * 500, "");
			boss.m_ComicMeshes.m_LocationComics[location] = pages;
		}

		ComicCameraAnim anim = boss.gameObject.AddComponent<ComicCameraAnim>();
		boss.m_ComicCameraAnim = anim;
		anim.m_ComicMeshes = boss.m_ComicMeshes;
		anim.m_MainCamera = comicCamera;
		anim.m_AnimPositions = new ComicCameraPos[10];
		for (int i = 0; i < 10; i++)
		{
			// Stop 9 is clamped to frame 8, so ComicFrame always stays within the nine frame
			// meshes.
			int frame = Mathf.Min(i, 8);
			// the last stop overlooks the whole page from its centre
			ComicCameraPos pos = Kit.Obj("CameraPos" + i, boss.transform, i == 9 ? 0 : (frame % 3 - 1) * 500, i == 9 ? 0 : (1 - frame / 3) * 500).AddComponent<ComicCameraPos>();
			// Each stop is moved to z -100, in front of the pages at z 0, keeping the x and y it
			// was given.
			pos.transform.position = new Vector3(pos.transform.position.x, pos.transform.position.y, -100);
			// The stop's camera is disabled, so it renders nothing; it holds an orthographic size
			// of 350 for a single frame or 900 for the whole page.
			Camera framing = pos.gameObject.AddComponent<Camera>();
			framing.enabled = false;
			framing.orthographic = true;
			framing.orthographicSize = i == 9 ? 900 : 350;
			pos.ComicFrame = frame;
			pos.MoveDuration = 1.0f;
			pos.WaitTime = 1.0f;
			anim.m_AnimPositions[i] = pos;
		}

		SoundEffectScript sfx = Kit.Obj("ComicSounds", boss.transform, 0, 0).AddComponent<SoundEffectScript>();
		anim.m_SFXScript = sfx;
		// Each list loads clips with 1-based suffixes; for example, comic_effect gives
		// comic_effect1 to comic_effect3.
		sfx.AmbientSounds = Sounds("comic_ambient", 9);
		sfx.GlobalSoundEffects = Sounds("comic_effect", 3);
		sfx.VanessaSounds = Sounds("comic_vanessa", 3);
		sfx.KiloSounds = Sounds("comic_kilo", 3);
		sfx.McTuskSounds = Sounds("comic_mctusk", 3);
		sfx.ClawdSounds = Sounds("comic_clawd", 3);
		sfx.AmbientVoice = new AudioSource[4];
		for (int i = 0; i < 4; i++) sfx.AmbientVoice[i] = Kit.Obj("AmbientVoice" + i, sfx.transform, 0, 0).AddComponent<AudioSource>();
	}

	/// <summary>
	/// Loads count clips named name1 to nameN, in order, into a new array.
	/// </summary>
	static AudioClip[] Sounds(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Kit.Sound(name + (i + 1));
		return clips;
	}

	/// <summary>
	/// Adds an Animation that plays nothing until a scene starts one of its clips, and registers
	/// each clip under its own name.
	/// </summary>
	static Animation Anim(GameObject go, params string[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		anim.playAutomatically = false;
		foreach (string clip in clips) anim.AddClip(Kit.Clip(clip, 3), clip);
		// The first name becomes the default clip, so at least one name must be passed; an empty
		// list fails here.
		anim.clip = anim.GetClip(clips[0]);
		return anim;
	}

	// The parts every dialogue scene has: a camera that fades, the trawler, the boss's chat box and text, and the sun
	class DialogueParts
	{
		public Transform root, sun;
		public Animation trawler;
		public GameObject chatBox, text;
	}

	/// <summary>
	/// Shared setup for the dialogue scenes: a camera with a CameraFade and the given camera clips,
	/// a root object named after the boss, and the sun, trawler, chat box and text under that root.
	/// It returns the scene component T, added to the root.
	/// </summary>
	static T Dialogue<T>(string boss, string[] cameraClips, string[] trawlerClips, out DialogueParts parts) where T : BossSceneBase
	{
		Kit.Start();
		Camera camera = Kit.Camera("Main Camera", 512, true);
		CameraFade fade = camera.gameObject.AddComponent<CameraFade>();
		fade.m_FadeQuad = Kit.Sprite("Fade", camera.transform, 0, 0, "black");
		// Local z 1 puts the black quad just in front of the camera along its view axis, so it
		// covers the whole view.
		fade.m_FadeQuad.transform.localPosition = new Vector3(0, 0, 1);
		// The Animation is added to the camera here, and each scene builder reads it back through
		// Camera.main.animation.
		Anim(camera.gameObject, cameraClips);
		parts = new DialogueParts();
		parts.root = new GameObject(boss + "Scene").transform;
		parts.sun = Kit.Sprite("Sun", parts.root, 250, 400, "sun").transform;
		parts.trawler = Anim(Kit.Sprite("Trawler", parts.root, -200, -250, "trawler").gameObject, trawlerClips);
		parts.chatBox = Kit.Sprite("ChatBox", parts.root, 100, 250, "chat_box").gameObject;
		parts.text = Kit.Text("DialogueText", parts.root, 100, 250, "", 14).gameObject;
		return parts.root.gameObject.AddComponent<T>();
	}

	static void Vanessa()
	{
		DialogueParts parts;
		VanessaScene scene = Dialogue<VanessaScene>("Vanessa", new[] { "Camera_Intro", "Camera_Outro" }, new[] { "Vanessa_Trawler_Arrive", "Vanessa_Trawler_Depart" }, out parts);
		scene.m_MainCameraAnim = Camera.main.animation;
		scene.m_TrawlerPivotAnim = parts.trawler;
		// Vanessa's first clip, Vanessa_Intro, becomes her default clip; her other four clips are
		// played by name.
		scene.m_VanessaBodyPivotAnim = Anim(Kit.Sprite("Vanessa", parts.root, 150, 0, "vanessa").gameObject, "Vanessa_Intro", "Vanessa_Idle", "Vanessa_Talk01", "Vanessa_Talk02", "Vanessa_GoAway");
		scene.m_ChatBox = parts.chatBox;
		scene.m_DialogueText = parts.text;
		scene.m_SunTransform = parts.sun;
		scene.m_EggParticles = Kit.Obj("Eggs", parts.root, 150, -100).AddComponent<ParticleEmitter>();
	}

	static void Clawd()
	{
		DialogueParts parts;
		ClawdScene scene = Dialogue<ClawdScene>("Clawd", new[] { "Clawd_Camera_Intro", "Clawd_Camera_Outro" }, new[] { "Clawd_Trawler_Arrive", "Clawd_Trawler_Depart" }, out parts);
		scene.m_MainCameraAnim = Camera.main.animation;
		scene.m_TrawlerPivotAnim = parts.trawler;
		scene.m_ClawdPivotAnim = Anim(Kit.Sprite("Clawd", parts.root, 150, 0, "clawd").gameObject, "Clawd_Idle", "Clawd_Talk01", "Clawd_Talk02", "Clawd_GoAway");
		scene.m_FishAnim = Anim(Kit.Sprite("Fish", parts.root, 0, -350, "fish").gameObject, "Fish_Idle");
		scene.m_ChatBox = parts.chatBox;
		scene.m_DialogueText = parts.text;
		scene.m_SunTransform = parts.sun;
		// Clawd's scene has two snow emitters under the root, one for the background and one for
		// the foreground.
		scene.m_BackgroundSnow = Kit.Obj("BackgroundSnow", parts.root, 0, 0).AddComponent<ParticleEmitter>();
		scene.m_ForegroundSnow = Kit.Obj("ForegroundSnow", parts.root, 0, 0).AddComponent<ParticleEmitter>();
	}

	static void Kilo()
	{
		DialogueParts parts;
		// Kilo has one camera clip, so "camera" is the camera's default clip and "boat" is the
		// trawler's.
		KiloScene scene = Dialogue<KiloScene>("Kilo", new[] { "camera" }, new[] { "boat", "boat2" }, out parts);
		scene.m_MainCameraAnim = Camera.main.animation;
		scene.m_TrawlerPivotAnim = parts.trawler;
		scene.m_KiloAnim = Anim(Kit.Sprite("Kilo", parts.root, 150, 0, "kilo").gameObject, "kilo", "kilo2");
		scene.m_PiccoloAnim = Anim(Kit.Sprite("Piccolo", parts.root, -250, -200, "piccolo").gameObject, "piccolo", "piccolo2");
		scene.m_Fish01Anim = Anim(Kit.Sprite("Fish01", parts.root, -100, -350, "fish").gameObject, "fish_01");
		scene.m_Fish01bAnim = Anim(Kit.Sprite("Fish01b", parts.root, -50, -380, "fish").gameObject, "fish_01b");
		scene.m_Fish02Anim = Anim(Kit.Sprite("Fish02", parts.root, 50, -350, "fish").gameObject, "fish_02");
		scene.m_Fish02bAnim = Anim(Kit.Sprite("Fish02b", parts.root, 100, -380, "fish").gameObject, "fish_02b");
		scene.m_ChatBox = parts.chatBox;
		scene.m_DialogueText = parts.text;
		scene.m_LeafParticles = Kit.Obj("Leaves", parts.root, 0, 300).AddComponent<ParticleEmitter>();
	}

	static void McTusk()
	{
		DialogueParts parts;
		McTuskScene scene = Dialogue<McTuskScene>("McTusk", new[] { "Camera_Intro", "Camera_Outro" }, new[] { "McTusk_Trawler_Arrive", "McTusk_Trawler_Depart" }, out parts);
		scene.m_MainCameraAnim = Camera.main.animation;
		scene.m_TrawlerPivotAnim = parts.trawler;
		scene.m_McTuskAnim = Anim(Kit.Sprite("McTusk", parts.root, 150, 0, "mctusk").gameObject, "McTusk_Idle", "McTusk_Talk01", "McTusk_Talk02", "McTusk_Sleep");
		scene.m_FishAnim = Anim(Kit.Sprite("Fish", parts.root, 0, -350, "fish").gameObject, "Fish_Idle");
		// Each buoy gets its own Animation with its own copy of buoy_bob, so the two buoys can be
		// played separately.
		scene.m_BuoyLeftAnim = Anim(Kit.Sprite("BuoyLeft", parts.root, -300, -300, "buoy").gameObject, "buoy_bob");
		scene.m_BuoyRightAnim = Anim(Kit.Sprite("BuoyRight", parts.root, 300, -300, "buoy").gameObject, "buoy_bob");
		scene.m_ChatBox = parts.chatBox;
		scene.m_DialogueText = parts.text;
		scene.m_SunTransform = parts.sun;
	}
}
