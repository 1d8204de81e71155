// "Components": the first commit's components for scene authors, each on an object as an author
// would place it, so that each can be seen working with look, click, drag and wait.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Lays out the components scene: a main view on layer 0, an orbit view on layer 1 and a GUI
	/// view on layer 3, each camera drawing only its own layer.
	/// </summary>
	public static void Components()
	{
		Kit.Start();
		Camera camera = Kit.Camera("Main Camera", 512, true);
		camera.gameObject.AddComponent<CameraAspectScript>();
		// Mask 1 is layer 0 alone, so the main camera leaves out the orbit objects on layer 1 and
		// the GUI label on layer 3.
		camera.cullingMask = 1;

		// Cameras: an orbit camera round a target, a sign that faces it, a label placed by reference-screen position
		GameObject orbit = new GameObject("Orbit Camera");
		orbit.layer = 1;
		orbit.transform.position = new Vector3(0, 2000, -300);
		Camera orbitCamera = orbit.AddComponent<Camera>();
		// Depth 1 draws the orbit view after the main camera; the GUI camera's depth 2 draws after
		// both.
		orbitCamera.depth = 1;
		orbitCamera.cullingMask = 1 << 1;
		GameObject target = Kit.Sprite("Target", null, 0, 2000, "target").gameObject;
		target.layer = 1;
		GameObject light = new GameObject("Light");
		light.AddComponent<Light>();
		CameraLookAtScript lookAt = orbit.AddComponent<CameraLookAtScript>();
		Set(lookAt, "target", target.transform);
		Set(lookAt, "moveable", true);
		Set(lookAt, "light", light.GetComponent<Light>());
		GameObject sign = Kit.Sprite("Sign", null, 150, 2000, "sign").gameObject;
		sign.layer = 1;
		FaceCameraScript face = sign.AddComponent<FaceCameraScript>();
		Set(face, "m_camera", orbitCamera);
		Set(face, "m_continuous", true);
		Set(face, "m_contrainY", false);
		GUIPosScript gui = Kit.Text("GuiLabel", null, 0, 0, "GUIPosScript", 0.02f).gameObject.AddComponent<GUIPosScript>();
		gui.gameObject.layer = 3;
		GameObject guiCamera = new GameObject("GUI Camera");
		// At (0.5, 0.5) with orthographic size 0.5, the GUI camera's view runs from 0 to 1 in
		// height.
		guiCamera.transform.position = new Vector3(0.5f, 0.5f, -10);
		gui.guiCamera = guiCamera.AddComponent<Camera>();
		gui.guiCamera.cullingMask = 1 << 3;
		gui.guiCamera.depth = 2;
		gui.guiCamera.orthographic = true;
		gui.guiCamera.orthographicSize = 0.5f;
		gui.screenPosition = new Vector3(120, 700, 0);

		// Dragging: an area in a frame that drags a strip, which follows the pointer, glides, snaps to its step and stays in its limits
		FrontEndPanelManager manager = new GameObject("Components").AddComponent<FrontEndPanelManager>();
		manager.panelCameras = new[] { camera };
		FrontEndPanel panel = Kit.Panel("ComponentsPanel", manager.transform);
		manager.Panels = new[] { panel };
		FrontEndItem frame = Kit.Obj("DragFrame", panel.transform, 0, 300).AddComponent<FrontEndItem>();
		// A zero-size collider on the frame leaves pointer hits to the 700 x 120 drag area inside
		// it.
		frame.GetComponent<BoxCollider>().size = Vector3.zero;
		FrontEndDrag drag = Kit.Obj("DragArea", frame.transform, 0, 0).AddComponent<FrontEndDrag>();
		drag.GetComponent<BoxCollider>().size = new Vector3(700, 120, 10);
		drag.uiCamera = camera;
		drag.target = Kit.Sprite("Strip", null, 0, 300, "strip").gameObject.AddComponent<DragTarget>();
		// Limits of -200 to 200 with a step of 50 give the strip nine rest positions.
		drag.target.minX = -200;
		drag.target.maxX = 200;
		drag.target.stepX = 50;
		drag.target.autoadjust = 100;
		drag.target.decel = 800;

		// Text: a word round a circle, a text that swings with a rotating object, an info box, the screen, a floating info text
		RotatedLettersText letters = Kit.Obj("Letters", null, -250, 120).AddComponent<RotatedLettersText>();
		letters.m_LetterRoot = Kit.Obj("Letter", letters.transform, 0, 0);
		Kit.Text("Glyph", letters.m_LetterRoot.transform, 0, 0, "", 20);
		letters.m_TextID = "play";
		letters.m_fRadius = 80;
		GameObject swing = Kit.Sprite("Swing", null, 150, 150, "swing").gameObject;
		RotationScript rotation = swing.AddComponent<RotationScript>();
		rotation.RotationSpeeed = 20;
		rotation.MinAngle = -30;
		rotation.MaxAngle = 30;
		TextMesh swingText = Kit.Text("SwingText", null, 150, 250, "swinging", 14);
		swingText.gameObject.AddComponent<TextMovement>().SyncMovementObject = swing;
		InfoBoxScript info = Kit.Obj("InfoBox", null, -250, -50).AddComponent<InfoBoxScript>();
		info.textMesh = Kit.Text("InfoText", info.transform, 0, 0, "", 14);
		info.text = "Info box text";
		ScreenResScript screenRes = Kit.Obj("ScreenRes", null, 0, -450).AddComponent<ScreenResScript>();
		screenRes.screenCamera = camera;
		screenRes.textMesh = Kit.Text("Resolution", screenRes.transform, 0, 0, "", 12);
		screenRes.languageMesh = Kit.Text("Language", screenRes.transform, 0, -40, "", 12);
		TextMesh infoText = Kit.Text("FloatingInfo", null, 150, -50, "Floating info", 14);
		AnimatedInfo animatedInfo = infoText.gameObject.AddComponent<AnimatedInfo>();
		animatedInfo.startPos = new Vector3(150, -50, 0);
		animatedInfo.endPos = new Vector3(150, 50, 0);
		animatedInfo.DisplayTime = 2;
		animatedInfo.FadeOutTime = 1;

		// Animation helpers: a clip at a random speed and phase, an array of copies, a mip bias, a fading material, two sprite sheets
		GameObject bobbing = Kit.Sprite("Bobbing", null, -300, -200, "bobbing").gameObject;
		bobbing.AddComponent<Animation>().clip = new AnimationClip("bob", 2, true);
		bobbing.AddComponent<AnimationRandomizerScript>().clip = bobbing.animation.clip;
		ArrayScript array = Kit.Obj("Array", null, 0, 0).AddComponent<ArrayScript>();
		array.objectA = Kit.Sprite("Post", null, -150, -200, "post").gameObject;
		array.objectB = Kit.Sprite("Post", null, -100, -200, "post").gameObject;
		array.count = 5;
		MipMapBiasScript mipMap = Kit.Obj("MipMapBias", null, 0, 0).AddComponent<MipMapBiasScript>();
		mipMap.m_MipMapBiasEntries = new[] { new MipMapBiasScript.TextureAndMipMapBias { m_Texture = new Texture2D("detail"), m_MipMapBias = -0.5f } };
		Kit.Sprite("Fading", null, 200, -200, "fading").gameObject.AddComponent<AnimMaterialProperty>().m_Alpha = 0.5f;
		SpriteAnimation sprite = Kit.Sprite("Flipbook", null, -250, -320, "flipbook").gameObject.AddComponent<SpriteAnimation>();
		sprite.m_uvAnimationTileX = 4;
		sprite.m_FramesPerSecond = 2;
		PlaneMesh sheetPlane = Kit.Plane("SpriteSheet", null, 0, -320, "sprite_sheet");
		sheetPlane.addMesh();
		SpriteSheetAnimation sheet = sheetPlane.gameObject.AddComponent<SpriteSheetAnimation>();
		// A 2 x 2 grid gives the sheet four frames.
		sheet.m_SpriteSheet = new TextureUtil.SpriteSheet { m_Tex = new Texture2D("sheet"), m_Width = 64, m_Height = 64, m_GridX = 2, m_GridY = 2 };
		sheet.m_FramesPerSecond = 2;
		sheet.m_PlaneMeshToSetUVs = sheetPlane;

		// Spline: the points of a path through which Spline lays its smooth curve, and markers along it
		Spline spline = new Spline();
		spline.transforms = new Transform[4];
		// Points sit at x -300, -100, 100 and 300, with y alternating between -400 and -340 so the
		// curve bends.
		for (int i = 0; i < 4; i++) spline.transforms[i] = Kit.Sprite("SplinePoint" + i, null, -300 + i * 200, -400 + (i % 2) * 60, "spline_point").transform;
		spline.initialiseSpline();
		// Nine markers at t = 0, 0.125, ... 1, with both ends included, since i runs to 8.
		for (int i = 0; i <= 8; i++)
		{
			Vector3 at = spline.getPosition(i / 8.0f);
			Kit.Sprite("SplineMarker", null, at.x, at.y, "spline_marker");
		}
	}

	// A [SerializeField] private field, as the editor's inspector sets it
	static void Set(Object component, string field, object value)
	{
		// Field names are looked up exactly as written. A name that matches no private instance
		// field makes GetField return null and this call throw.
		component.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(component, value);
	}
}
