// Helpers for the Player's scene functions: the parts a scene author would place in the editor.
// Art is not here, so materials and textures are blank placeholders named after what they show.
using UnityEngine;

public static class Kit
{
	public static readonly Font TextFont = new Font("goudysto small");

	public static GameObject Obj(string name, Transform parent, float x, float y)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.layer = parent.gameObject.layer;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	// A visible thing of placeholder art
	public static MeshRenderer Sprite(string name, Transform parent, float x, float y, string material)
	{
		MeshRenderer r = Obj(name, parent, x, y).AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material(material);
		return r;
	}

	public static PlaneMesh Plane(string name, Transform parent, float x, float y, string material)
	{
		GameObject go = Obj(name, parent, x, y);
		PlaneMesh plane = go.AddComponent<PlaneMesh>();
		go.renderer.sharedMaterial = new Material(material);
		return plane;
	}

	public static TextMesh Text(string name, Transform parent, float x, float y, string text, float size)
	{
		GameObject go = Obj(name, parent, x, y);
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		t.font = TextFont;
		t.characterSize = size;
		go.renderer.sharedMaterial = new Material("text");
		return t;
	}

	// A text that LocalizedString fills from the language file
	public static TextMesh Label(string name, Transform parent, float x, float y, string key, float size)
	{
		TextMesh t = Text(name, parent, x, y, "", size);
		LocalizedString localized = t.gameObject.AddComponent<LocalizedString>();
		localized.StringID = new[] { key };
		localized.DisplayedText = new[] { t };
		return t;
	}

	// A button: its object's name makes its handler's ("On" + name)
	public static T Button<T>(string name, Transform parent, float x, float y, string key) where T : FrontEndItem
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<BoxCollider>().size = new Vector3(260, 70, 10);
		T button = go.AddComponent<T>();
		if (key != null) Label("Label", go.transform, 0, 0, key, 16);
		return button;
	}

	public static FrontEndButton Button(string name, Transform parent, float x, float y, string key)
	{
		return Button<FrontEndButton>(name, parent, x, y, key);
	}

	public static FrontEndPanel Panel(string name, Transform parent)
	{
		FrontEndPanel panel = Obj(name, parent, 0, 0).AddComponent<FrontEndPanel>();
		panel.GetComponent<BoxCollider>().size = Vector3.zero;
		panel.enterForwards = Clip("enter", 0.3f);
		panel.leaveForwards = Clip("leave", 0.3f);
		panel.enterBackwards = panel.enterForwards;
		panel.leaveBackwards = panel.leaveForwards;
		return panel;
	}

	public static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip(name, length);
	}

	public static AudioClip Sound(string name)
	{
		return new AudioClip(name, 1.0f);
	}

	public static Camera Camera(string name, float orthographicSize, bool main)
	{
		GameObject go = new GameObject(name);
		if (main) go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -100);
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = orthographicSize;
		return camera;
	}

	// The game's own start, first in every scene
	public static void Start()
	{
		new GameObject("GameStart").AddComponent<GameStart>();
	}
}
