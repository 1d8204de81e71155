/*
 * Drives the boss-location scenes through the test engine and reads back the rendered screen text.
 * One test checks that the comic shows its location's pages, pans, zooms out and hands over to the
 * fishing scene, either on its own timer or on a tap. The other taps through the boss's lines in
 * order, then waits for a fade that leads to the fishing scene. Both tests rely on the constructor
 * registering a fishing scene, so the hand-over can be seen by scene name.
 */
using UnityEngine;
using Xunit;

// The comic before a location's first day and the boss dialogue scenes, as the Player builds them.
public class BossTests : GameTest
{
	public BossTests()
	{
		Scenes.Register();
		// This scene only creates an object named Fishing, so checking LoadedScene is enough to
		// prove the comic or dialogue has finished.
		Engine.RegisterScene("Fishing Scene", delegate { new GameObject("Fishing"); });
	}

	[Fact]
	public void ComicPansOverItsLocationsPagesAndEndsInTheDayByItselfOrOnATap()
	{
		Settings.Location = Settings.Locations.CiscoPier;
		Engine.LoadScene("Boss Scene");
		Engine.RunFor(0.5f);
		Assert.Contains("Frame1 [BossComics/comic_clawd_bw]", Look.Screen());
		Program.Run("wait 6");
		Assert.Contains(") Frame4", Look.Screen());
		Camera comic = ((BossScene)Object.FindObjectOfType(typeof(BossScene))).m_ComicCamera;
		while (comic.orthographicSize < 900 && Engine.LoadedScene == "Boss Scene") Engine.Step();
		Assert.Equal(0, comic.transform.position.x, 0);
		Assert.Equal(0, comic.transform.position.y, 0);
		Program.Run("wait 30");
		Assert.Equal("Fishing Scene", Engine.LoadedScene);

		Engine.LoadScene("Boss Scene");
		Program.Run("wait 1");
		// A tap one second into a fresh load skips the rest of the comic straight to the fishing
		// scene.
		Program.Run("click 300 300");
		Assert.Equal("Fishing Scene", Engine.LoadedScene);
	}

	[Fact]
	public void BossSpeaksItsLinesInOrderOnTapsThenTheTrawlerLeavesForTheDay()
	{
		Engine.LoadScene("Vanessa Scene");
		Engine.RunFor(0.2f);
		Assert.Contains("Fade [black]", Look.Screen());
		Program.Run("wait 6");
		Assert.DoesNotContain("Fade", Look.Screen());
		Assert.Contains("Little / Penguins!", Look.Screen());
		Program.Run("wait 3");
		Program.Run("click 300 300");
		Assert.Contains("My children", Look.Screen());
		Program.Run("wait 3.5");
		Program.Run("click 300 300");
		Assert.Contains("Please bring", Look.Screen());
		Program.Run("wait 3.5");
		Program.Run("click 300 300");
		Assert.Contains("Now go!", Look.Screen());
		Program.Run("wait 3.5");
		Program.Run("click 300 300");
		// Once the last line is tapped away, the scene stays a few more seconds before its closing
		// fade.
		Assert.DoesNotContain("Now go!", Look.Screen());
		Assert.Equal("Vanessa Scene", Engine.LoadedScene);
		Program.Run("wait 4");
		Assert.Contains("Fade [black]", Look.Screen());
		Program.Run("wait 2");
		Assert.Equal("Fishing Scene", Engine.LoadedScene);
	}
}
