// The renderer stand-in: what each enabled camera shows, as text. Every visible TextMesh's text and
// every other visible renderer's object name (with its texture or material), at its screen position.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds a text picture of the screen for the `look` command. Each enabled camera on an active
/// object is handled in turn, highest depth first, and lists the live objects with an enabled
/// renderer that it sees, at their rounded screen positions. Find uses the same visibility test but
/// needs a collider rather than a renderer, and returns the first match for `tap` to click.
/// </summary>
public static class Look
{
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (Camera cam in Cameras())
		{
			List<KeyValuePair<Vector3, string>> items = new List<KeyValuePair<Vector3, string>>();
			foreach (GameObject go in Engine.Objects())
			{
				Renderer r = go.GetComponent<Renderer>();
				Vector3 at;
				if (r == null || !r.enabled || !Sees(cam, go, out at)) continue;
				TextMesh text = go.GetComponent<TextMesh>();
				// A TextMesh shows its text with line breaks written as " / ". Any other renderer
				// shows its object name, then a bracketed texture or material name, then any
				// still-frame notes.
				string shown = text != null ? text.text.Replace("\n", " / ") : go.name + Describe(r.sharedMaterial, go.name) + Frame(go);
				if (shown.Length > 0) items.Add(new KeyValuePair<Vector3, string>(at, shown));
			}
			// Screen y grows upward, so higher items come first: (5, 300) is listed before (10,
			// 200). Items with equal y are ordered by x.
			items.Sort((a, b) => a.Key.y != b.Key.y ? b.Key.y.CompareTo(a.Key.y) : a.Key.x.CompareTo(b.Key.x));
			sb.Append("[" + cam.name + "]\n");
			foreach (KeyValuePair<Vector3, string> item in items)
				sb.Append("  (" + Math.Round(item.Key.x) + ", " + Math.Round(item.Key.y) + ") " + item.Value + "\n");
		}
		return sb.ToString();
	}

	// The screen position of the visible object of that name that can be clicked
	public static Vector3? Find(string name)
	{
		foreach (Camera cam in Cameras())
			foreach (GameObject go in Engine.Objects())
			{
				Vector3 at;
				if (go.name == name && go.GetComponent<Collider>() != null && Sees(cam, go, out at)) return at;
			}
		return null;
	}

	static List<Camera> Cameras()
	{
		List<Camera> cameras = new List<Camera>();
		foreach (GameObject go in Engine.Objects())
		{
			Camera c = go.GetComponent<Camera>();
			if (c != null && c.enabled && go.active) cameras.Add(c);
		}
		cameras.Sort((a, b) => b.depth.CompareTo(a.depth));
		return cameras;
	}

	static bool Sees(Camera cam, GameObject go, out Vector3 at)
	{
		at = cam.WorldToScreenPoint(go.transform.position);
		return go.active && (cam.cullingMask & (1 << go.layer)) != 0 && (cam.orthographic || at.z > 0)
			&& at.x >= 0 && at.x <= UnityEngine.Screen.width && at.y >= 0 && at.y <= UnityEngine.Screen.height;
	}

	// What a still picture would show of motion: a turned object, a faded one, the frame of a sprite sheet
	static string Frame(GameObject go)
	{
		string shown = "";
		Vector3 angles = go.transform.rotation.eulerAngles;
		// IEEERemainder folds each angle into -180..180, so 359.8 counts as -0.2. The three sizes
		// must add up to more than half a degree before the object is shown as turned.
		if (Math.Abs(Math.IEEERemainder(angles.x, 360)) + Math.Abs(Math.IEEERemainder(angles.y, 360)) + Math.Abs(Math.IEEERemainder(angles.z, 360)) > 0.5)
			shown += " turned (" + Math.Round(angles.x) + ", " + Math.Round(angles.y) + ", " + Math.Round(angles.z) + ")";
		Material m = go.renderer.sharedMaterial;
		if (m != null && m.color.a < 0.99f) shown += " alpha " + m.color.a.ToString("0.00");
		Vector2 uv = m != null ? m.mainTextureOffset : Vector2.zero;
		MeshFilter filter = go.GetComponent<MeshFilter>();
		// When the material has no texture offset, the mesh's second UV coordinate is shown
		// instead.
		if (uv.x == 0 && uv.y == 0 && filter != null && filter.mesh != null && filter.mesh.uv.Length > 1) uv = filter.mesh.uv[1];
		if (uv.x != 0 || uv.y != 0) shown += " uv (" + uv.x.ToString("0.00") + ", " + uv.y.ToString("0.00") + ")";
		return shown;
	}

	static string Describe(Material m, string objectName)
	{
		if (m == null) return "";
		if (m.mainTexture != null && m.mainTexture.name.Length > 0) return " [" + m.mainTexture.name + "]";
		// A material named like its object, ignoring case, adds nothing, so an object "Logo" with
		// material "logo" prints as just Logo.
		return m.name.Length > 0 && !m.name.Equals(objectName, StringComparison.OrdinalIgnoreCase) ? " [" + m.name + "]" : "";
	}
}
