using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh player with its own PlayerPrefs file and a seeded Random,
// and the game's settings loaded from that file.
public abstract class GameTest : IDisposable
{
	protected readonly List<string> Log = new List<string>();
	/// <summary>
	/// A unique file per test instance keeps saved progress from leaking between tests. Dispose
	/// deletes it.
	/// </summary>
	readonly string m_PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");

	protected GameTest()
	{
		Engine.Reset();
		// The prefs file is set right after Reset and before Settings.initialise reads from it.
		Engine.SetPlayerPrefsFile(m_PrefsFile);
		Engine.OnLog = Log.Add;
		Engine.OnSound = null;
		Engine.SeedRandom(1);
		Settings.FrontEndEntryPoint = Settings.FrontEndScreens.MainMenu;
		Settings.GameMode = Settings.GameModes.QuickPlay;
		Settings.Location = Settings.Locations.MiamiKeys;
		Settings.Level = 0;
		Globals.GamePaused = false;
		GemScript.use3DGems = false;
		Settings.bInitialised = false;
		Settings.initialise();
	}

	// Settings as the next start of the game reads them from the same PlayerPrefs file
	protected void Restart()
	{
		Engine.Reset();
		Engine.SetPlayerPrefsFile(m_PrefsFile);
		Settings.bInitialised = false;
		Settings.initialise();
	}

	// The clips the game plays from now on
	protected static List<string> RecordSounds()
	{
		List<string> sounds = new List<string>();
		// This replaces any earlier recorder, so only the list from the latest call keeps filling.
		Engine.OnSound = delegate(string clip, float volume) { sounds.Add(clip); };
		return sounds;
	}

	public void Dispose()
	{
		// Asserted before Reset, so an exception raised during play fails the test that caused it.
		Assert.Empty(Engine.Exceptions);
		Engine.Reset();
		File.Delete(m_PrefsFile);
	}
}
