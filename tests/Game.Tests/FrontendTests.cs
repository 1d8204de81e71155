/*
 * Loads the front-end scene before each test and drives its panels with tap, click, key, drag and
 * type commands. It reads the active panel from FrontEndPanelManager and texts from the screen.
 * Reload imitates a fresh start by calling Restart, clearing UserProfile.bInitialised and loading
 * the scene again. Tests use it to check what options, volume, profiles and progress keep across a
 * restart, and progress set through Settings.progressionData is saved before reloading.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// "Frontend Scene" as the Player builds it, played with the Player's own commands.
public class FrontendTests : GameTest
{
	public FrontendTests()
	{
		Scenes.Register();
		Engine.LoadScene("Frontend Scene");
		Engine.RunFor(0.5f);
	}

	/// <summary>
	/// Looked up again on each access, so it stays valid after Reload replaces the scene.
	/// </summary>
	static FrontEndPanelManager Manager { get { return (FrontEndPanelManager)Object.FindObjectOfType(typeof(FrontEndPanelManager)); } }

	static void Play(params string[] commands)
	{
		foreach (string command in commands) Program.Run(command);
	}

	void Reload()
	{
		Restart();
		// Cleared so the reloaded scene initialises the user profile again, as on a first start.
		UserProfile.bInitialised = false;
		Engine.LoadScene("Frontend Scene");
		Engine.RunFor(0.5f);
	}

	[Fact]
	public void StartsOnTheMainMenuWithItsTexts()
	{
		Assert.Equal("MainMenu", Manager.ActivePanel.name);
		string screen = Look.Screen();
		Assert.Contains("Piccolo & Grumble Go Fishing", screen);
		Assert.Contains(") Play\n", screen);
		Assert.Contains(") Options\n", screen);
		Assert.DoesNotContain("Trophy", screen);
		Assert.True(MusicMgr.getSingleton.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void PanelsAreReachedByTheirButtonsAndLeftByBack()
	{
		Play("tap Help");
		Assert.Equal("HelpScreen", Manager.ActivePanel.name);
		// Opening a panel deactivates the one it replaces.
		Assert.False(Manager.getPanel("MainMenu").gameObject.active);
		Play("tap Back");
		Assert.Equal("MainMenu", Manager.ActivePanel.name);

		Play("tap Options", "tap Credits");
		Assert.Equal("CreditsScreen", Manager.ActivePanel.name);
		Play("tap Back", "tap HiScores");
		Assert.Equal("HiScores", Manager.ActivePanel.name);
		// Options sits between Credits or HiScores and the main menu, so two Backs are needed to
		// get there.
		Play("tap Back", "tap Back");
		Assert.Equal("MainMenu", Manager.ActivePanel.name);

		// past a hundred panels forward, Back still leads to the one before
		for (int i = 0; i <= 100; i++) Manager.gotoPanel(i % 2 == 0 ? "HelpScreen" : "Options");
		Play("wait 0.5", "tap Back");
		Assert.Equal("Options", Manager.ActivePanel.name);
	}

	[Fact]
	public void MainMenuOpensTheMapAndTheFacebookPageShowsTrophiesAndQuitsOnEscape()
	{
		Play("tap Facebook");
		// The Facebook button's request shows up in the log as an OpenURL entry.
		Assert.Contains("OpenURL: https://www.facebook.com/ExampleStudioGame", Log);

		// Unlocking the level after location 1 day 2 makes Trophy1 show on the main menu, while
		// Trophy0 stays hidden.
		Settings.progressionData.unLockNextLevel(Settings.progressionData.getLevelProgress(1, 2));
		Play("tap Play");
		Assert.Equal("MapMenu", Manager.ActivePanel.name);
		Play("tap Back");
		Assert.Contains("Trophy1", Look.Screen());
		Assert.DoesNotContain("Trophy0", Look.Screen());

		Play("key Escape");
		// Escape on the main menu asks the engine to quit.
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void ThreeDGemsBoxTogglesAndIsReadBackOnTheNextStart()
	{
		Play("tap Options");
		Assert.Contains("Unchecked", Look.Screen());
		Play("tap 3DGems");
		Assert.Contains("Checked [box_checked]", Look.Screen());
		Assert.True(GemScript.use3DGems);

		// Resetting the static flag before Reload means it can only be true afterwards if the
		// option was saved and read back.
		GemScript.use3DGems = false;
		Reload();
		Play("tap Options");
		Assert.True(GemScript.use3DGems);
		Assert.Contains("Checked [box_checked]", Look.Screen());
		Play("tap Sound");
		Assert.Contains("OnSound", Log);
	}

	[Fact]
	public void VolumeButtonTurnsMusicAndNotesOffAndOnAndIsSaved()
	{
		Play("tap Options", "wait 1");
		Assert.Contains("MusicNote(Clone)", Look.Screen());
		Play("tap Volume", "wait 2");
		Assert.Equal(GlobalSettings.VolumeSetting.Off, GlobalSettings.Volume);
		Assert.Contains("Volume [volume_off]", Look.Screen());
		Assert.DoesNotContain("MusicNote(Clone)", Look.Screen());
		Assert.Equal(0.0f, MusicMgr.getSingleton.GetComponent<AudioSource>().volume);
		List<string> sounds = RecordSounds();
		Play("tap Back");
		// Back with the volume off plays no sound. The recording list survives Reload, so the
		// later panel_change proves that sound came back.
		Assert.Empty(sounds);

		Reload();
		Assert.Empty(sounds);
		Assert.Equal(GlobalSettings.VolumeSetting.Off, GlobalSettings.Volume);
		Play("tap Options", "tap Volume", "wait 1");
		Assert.Contains("Volume [volume_on]", Look.Screen());
		Assert.Contains("MusicNote(Clone)", Look.Screen());
		Assert.True(MusicMgr.getSingleton.GetComponent<AudioSource>().isPlaying);
		Play("tap Back");
		Assert.Contains("panel_change", sounds);
	}

	[Fact]
	public void FreeProfileSlotTakesATypedNameAndAUsedOneGoesToTheMainMenu()
	{
		Play("tap Options", "tap Profiles", "tap Profile2", "type Pingu");
		// Typing into a free slot shows the name at once while the profile select panel stays
		// open.
		Assert.Contains(") Pingu\n", Look.Screen());
		Assert.Equal("ProfileSelect", Manager.ActivePanel.name);
		Play("tap Back");
		Assert.Equal("MainMenu", Manager.ActivePanel.name);

		Reload();
		Play("tap Options", "tap Profiles");
		Assert.Contains(") Pingu\n", Look.Screen());
		// Tapping a slot that already holds a profile selects it and goes straight to the main
		// menu.
		Play("tap Profile2");
		Assert.Equal("MainMenu", Manager.ActivePanel.name);
		Assert.Equal("Pingu", UserProfile.current.name);
	}

	[Fact]
	public void MapShowsEachDayAndStartsAnOpenOne()
	{
		Progression.LevelProgress first = Settings.progressionData.getLevelProgress(0, 0);
		first.stars = 2;
		first.score = 700;
		Settings.progressionData.unLockNextLevel(first);
		// Day 1 gets 2 stars and 700 points and unlocks day 2. It is saved here so the reloaded
		// map shows it.
		Settings.progressionData.Save();
		Reload();

		Play("tap Play");
		string screen = Look.Screen();
		Assert.Contains("Miami Keys", screen);
		Assert.Contains("Day1 [day_completed]", screen);
		Assert.Contains("Day2 [day_open]", screen);
		Assert.Contains("Day3 [day_locked]", screen);
		Assert.Contains("2/12", screen);
		// The score is zero-padded to eight digits.
		Assert.Contains("Score: 00000700", screen);

		// A leftward drag moves the map on to the next location, and ArrowBack returns to the
		// first.
		Play("drag 600 300 100 300", "wait 1");
		Assert.Contains("Cisco Pier", Look.Screen());
		Play("tap ArrowBack", "wait 1");
		Assert.Contains("Miami Keys", Look.Screen());

		// levelId counts from 0, so ClickOnDay(2) taps the locked Day3 marker and the map stays
		// open.
		Play(ClickOnDay(2));
		Assert.Equal("MapMenu", Manager.ActivePanel.name);

		// The fishing scene is registered only now, so tapping the open day shows up as a scene
		// change.
		Engine.RegisterScene("Fishing Scene", delegate { new GameObject("Fishing"); });
		Play(ClickOnDay(1), "wait 1");
		Assert.Equal(Settings.Locations.MiamiKeys, Settings.Location);
		Assert.Equal(1, Settings.Level);
		Assert.Equal("Fishing Scene", Engine.LoadedScene);
	}

	static string ClickOnDay(int day)
	{
		// Builds a click command at the marker's screen position, or returns an empty string when
		// no marker has that levelId.
		foreach (LocationMarkerScript marker in Object.FindObjectsOfType(typeof(LocationMarkerScript)))
			if (marker.levelId == day)
			{
				Vector3 at = Camera.main.WorldToScreenPoint(marker.transform.position);
				return "click " + at.x + " " + at.y;
			}
		return "";
	}

	[Fact]
	public void TextsComeFromTheLanguageFileAndAMissingKeyShowsItself()
	{
		Play("tap Help");
		Assert.Contains("Catch the daily catch before sunset", Look.Screen());
		// A missing key comes back unchanged as its own text.
		Assert.Equal("no_such_key", LocalizationSystem.getSingleton.getLocalizedString("no_such_key"));
	}
}
