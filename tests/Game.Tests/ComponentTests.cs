/*
 * Loads the Components scene before each test and checks its helper components by reading object
 * transforms, materials and the rendered screen text. The areas covered are cameras keeping aspect
 * and orbiting, a drag strip following and snapping, texts laying out and fading, animation
 * helpers, and a spline passing through its points. The static Find helpers look objects up by
 * name or by type and return the first match. Every test therefore depends on the scene holding
 * objects with exactly those names.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The components for scene authors, as the Player's "Components" scene puts them.
public class ComponentTests : GameTest
{
	public ComponentTests()
	{
		Scenes.Register();
		Engine.LoadScene("Components");
		Engine.RunFor(0.2f);
	}

	static GameObject Find(string name)
	{
		// Linear scan over every engine object: the first object with a matching name wins, and
		// null comes back when none matches.
		foreach (GameObject go in Engine.Objects()) if (go.name == name) return go;
		return null;
	}

	static T Find<T>() where T : Component { return (T)Object.FindObjectOfType(typeof(T)); }

	static Vector3 Screen(string name) { return Camera.main.WorldToScreenPoint(Find(name).transform.position); }

	[Fact]
	public void CamerasKeepTheAspectOrbitPanAndZoomAndThingsFaceThem()
	{
		Engine.SetScreen(600, 1024);
		Engine.Step();
		// On a 600 by 1024 screen, 512 * 0.75 / (600 / 1024) = 384 / 0.586 ≈ 655.4, so the
		// orthographic size grows as the screen gets narrower.
		Assert.Equal(512 * 0.75f / (600 / 1024.0f), Camera.main.orthographicSize, 1);
		// Restores the 768 by 1024 screen that the later pixel coordinates assume.
		Engine.SetScreen(768, 1024);

		Transform orbit = Find("Orbit Camera").transform, target = Find("Target").transform;
		Vector3 before = orbit.position;
		Program.Run("drag 300 500 500 500");
		Assert.NotEqual(before.x, orbit.position.x, 1);
		// During the drag the orbit keeps a distance of 300 units from its target, the light
		// follows the camera's x, and the sign turns to the camera's forward direction.
		Assert.Equal(300, (orbit.position - target.position).magnitude, 0);
		Vector3 toTarget = (target.position - orbit.position).normalized;
		Assert.Equal(1, Vector3.Dot(orbit.forward, toTarget), 3);
		Assert.Equal(orbit.position.x, Find("Light").transform.position.x, 2);
		Vector3 signFacing = Find("Sign").transform.forward;
		Assert.Equal(1, Vector3.Dot(signFacing, orbit.forward), 3);

		// A scroll value of 50 brings the orbit in from 300 to 200 units from the target within
		// one step.
		Engine.SetAxis("Mouse ScrollWheel", 50);
		Engine.Step();
		Assert.Equal(200, (orbit.position - target.position).magnitude, 0);

		Transform strip = Find("Strip").transform;
		Vector3 toCamera = (Camera.main.transform.position - strip.position).normalized;
		// FaceCamera points the strip's forward at the camera, and FaceAwayFromCamera points it
		// the opposite way, giving dot products of 1 and -1.
		Utils.FaceCamera(strip.gameObject, Camera.main);
		Assert.Equal(1, Vector3.Dot(strip.forward, toCamera), 3);
		Utils.FaceAwayFromCamera(strip.gameObject, Camera.main);
		Assert.Equal(-1, Vector3.Dot(strip.forward, toCamera), 3);

		GUIPosScript gui = Find<GUIPosScript>();
		gui.setViewPortPosition(new Vector3(0.5f, 0.5f, 0));
		// The assertion expects the viewport centre (0.5, 0.5) to map to (240, 400), compared as
		// strings.
		Assert.Equal(new Vector3(240, 400, 0).ToString(), gui.screenPosition.ToString());
		Assert.Contains("[GUI Camera]", Look.Screen());
	}

	[Fact]
	public void DraggedStripFollowsThePointerThenGlidesAndSnapsWithinItsLimits()
	{
		Transform strip = Find("Strip").transform;
		Engine.SetMousePosition(384, 812);
		Engine.SetMouseButton(0, true);
		Engine.Step();
		Engine.SetMousePosition(444, 812);
		Engine.Step();
		// Pressing at x 384 and moving to 444 moves the strip 60 units, so pointer pixels map one
		// to one onto the strip's x.
		Assert.Equal(60, strip.position.x, 0);
		Engine.SetMousePosition(474, 812);
		Engine.Step();
		Engine.SetMouseButton(0, false);
		// Released after a further 30-pixel move, the strip keeps gliding past 90 and settles on a
		// multiple of 50.
		Engine.RunFor(3);
		Assert.True(strip.position.x > 90);
		Assert.Equal(0, strip.position.x % 50, 1);

		Program.Run("drag 384 812 984 812");
		// A 600-pixel drag would carry the strip further, but it stops at 200.
		Assert.Equal(200, strip.position.x, 1);

		// flicked up, a strip that also moves vertically slows and comes to rest on a step
		DragTarget target = strip.GetComponent<DragTarget>();
		// Fields are set directly on the DragTarget; the wide -1000 to 1000 limits keep the glide
		// from being clamped, so only the step snapping decides the final y.
		target.vertical = true;
		target.stepY = 50;
		target.minY = -1000;
		target.maxY = 1000;
		Engine.SetMousePosition(384, 812);
		Engine.SetMouseButton(0, true);
		Engine.Step();
		Engine.SetMousePosition(384, 822);
		Engine.Step();
		Engine.SetMouseButton(0, false);
		Engine.RunFor(3);
		Assert.InRange(strip.position.y, 250, 400);
		Assert.Equal(0, strip.position.y % 50, 1);
	}

	[Fact]
	public void TextsLayOutFollowAndFade()
	{
		Transform letters = Find("Letters").transform;
		Assert.Equal(4, letters.childCount);
		foreach (TextMesh glyph in letters.gameObject.GetComponentsInChildren<TextMesh>())
			Assert.Equal(80, (glyph.transform.position - letters.position).magnitude, 1);
		Assert.Contains(") P\n", Look.Screen());

		Transform swing = Find("Swing").transform, text = Find("SwingText").transform;
		Program.Run("wait 1");
		// A second later the text is still 100 units from the swinging object and shares its z
		// rotation, so it follows both position and angle.
		Assert.Equal(100, (text.position - swing.position).magnitude, 1);
		Assert.Equal(swing.rotation.eulerAngles.z, text.rotation.eulerAngles.z, 1);

		string screen = Look.Screen();
		Assert.Contains(") Info box text\n", screen);
		// Only the fixed prefix of the info line is checked, because the fps figure after it
		// varies.
		Assert.Contains(") 768 x 1024 x 0.75  768 x 1024  fps: ", screen);
		Assert.Contains(") English\n", screen);

		Transform floating = Find("FloatingInfo").transform;
		Assert.Equal(1, Find("FloatingInfo").renderer.material.color.a, 2);
		Program.Run("wait 1.5");
		// After 1.5 seconds the floating info has moved into the band around y 0 and begun to
		// fade; one second later its text is gone from the screen.
		Assert.True(floating.position.y > -50 && floating.position.y < 50);
		Assert.True(Find("FloatingInfo").renderer.material.color.a < 1);
		Program.Run("wait 1");
		Assert.DoesNotContain("Floating info", Look.Screen());
	}

	[Fact]
	public void AnimationHelpersRandomiseRepeatBiasFadeAndStepThroughFrames()
	{
		AnimationState bob = Find("Bobbing").animation["bob"];
		Assert.InRange(bob.speed, 0.8f, 1.2f);
		// Exactly three copies named Post(Clone) exist, which is the name Unity gives to
		// instantiated copies.
		Assert.Equal(3, System.Array.FindAll(Engine.Objects(), go => go.name == "Post(Clone)").Length);
		Assert.Equal(-0.5f, Find<MipMapBiasScript>().m_MipMapBiasEntries[0].m_Texture.mipMapBias);
		Assert.Equal(0.5f, Find("Fading").renderer.material.color.a, 3);

		Material flipbook = Find("Flipbook").renderer.material;
		Mesh sheet = Find("SpriteSheet").GetComponent<MeshFilter>().mesh;
		Vector2 sheetFrame = sheet.uv[1];
		Program.Run("wait 0.5");
		// Half a second in, the flipbook's uv offset has reached 0.25, and the sprite sheet mesh
		// has shifted its uvs to a new frame half a texture wide.
		Assert.Contains("Flipbook uv (0.25, 0.00)", Look.Screen());
		Assert.NotEqual(sheetFrame.x, sheet.uv[1].x);
		Assert.Equal(0.5f, sheet.uv[2].x - sheet.uv[1].x, 3);
	}

	[Fact]
	public void SplineRunsThroughTheScenesPointsSmoothly()
	{
		List<Vector3> markers = new List<Vector3>();
		foreach (GameObject go in Engine.Objects()) if (go.name == "SplineMarker") markers.Add(go.transform.position);
		// The first marker shares x with point 0 and the last shares y with point 3, so the
		// sampled path starts and ends at its end points.
		Assert.Equal(9, markers.Count);
		Assert.Equal(Find("SplinePoint0").transform.position.x, markers[0].x, 1);
		Assert.Equal(Find("SplinePoint3").transform.position.y, markers[8].y, 1);
		float length = 0;
		for (int i = 1; i < markers.Count; i++)
		{
			Assert.True(markers[i].x > markers[i - 1].x);
			length += (markers[i] - markers[i - 1]).magnitude;
		}
		// The summed segment length is longer than the straight distance, which shows the path
		// curves; the middle marker must fall between -400 and -340 in y.
		Assert.True(length > (markers[8] - markers[0]).magnitude);
		Assert.InRange(markers[4].y, -400, -340);

		// a long section and short ones after it: the middle of the path lies in the long one
		Spline uneven = new Spline();
		uneven.transforms = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			uneven.transforms[i] = new GameObject("UnevenPoint").transform;
			// Point 0 is at x 0 and points 1 to 4 are at x 1000, 1010, 1020 and 1030, so the first
			// section is 1000 long and the others are 10 each.
			uneven.transforms[i].position = new Vector3(i == 0 ? 0 : 990 + i * 10, 0, 0);
		}
		uneven.initialiseSpline();
		// If 0.5 were split evenly over the four sections it would land on point 2 at x 1010; the
		// range requires the position to be spread by length instead.
		Assert.InRange(uneven.getPosition(0.5f).x, 0, 1000);
	}
}
