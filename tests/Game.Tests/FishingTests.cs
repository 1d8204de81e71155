/*
 * DayTest is the shared harness for fishing tests. LoadDay marks the tutorials, sets location and
 * day in Settings and loads the scene, and StartDay then taps past the daily catch intro into
 * play. The board helpers read the private cells array by reflection, then find and perform swaps
 * through screen clicks. FishingTests uses this harness to cover the intro, matching and failing
 * swaps, the clock, pause, the end-of-day summary with its saving and buttons, and star
 * thresholds. Settings is shared static state, so each test adjusts level times or catch
 * quantities before loading a day.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// "Fishing Scene" as the Player builds it, with a seeded Random, played with the Player's commands.
public abstract class DayTest : GameTest
{
	protected GameScript Game;

	protected DayTest()
	{
		Scenes.Register();
		// A day that leads into the boss therefore only loads an empty object named Boss.
		Engine.RegisterScene("Boss Scene", delegate { new GameObject("Boss"); });
	}

	// The day's scene with its daily catch intro up; tutorials seen unless a test wants them
	protected void LoadDay(Settings.Locations location, int day, bool tutorialsSeen = true)
	{
		// Every tutorial ID below NumTutorials is set, so with tutorialsSeen true no tutorial
		// blocks the taps that follow.
		for (int i = 0; i < (int)TutorialHud.eTutorialID.NumTutorials; i++)
			Settings.progressionData.SetHaveSeenTutorial((TutorialHud.eTutorialID)i, tutorialsSeen);
		Settings.Location = location;
		Settings.Level = day;
		Engine.LoadScene("Fishing Scene");
		Engine.RunFor(1);
		// Game is looked up only after one second of running, once the scene has built its
		// GameScript.
		Game = (GameScript)Object.FindObjectOfType(typeof(GameScript));
	}

	protected void StartDay(Settings.Locations location, int day, bool tutorialsSeen = true)
	{
		LoadDay(location, day, tutorialsSeen);
		// The tap dismisses the daily catch, and six seconds cover the arrival animation, after
		// which play must have begun.
		Play("click 384 300", "wait 6");
		Assert.Same(GameScript.InGame, Game.m_currentState);
	}

	protected static void Play(params string[] commands)
	{
		foreach (string command in commands) Program.Run(command);
	}

	protected CellScript[] Cells
	{
		// Read through reflection on every access, so it always returns the board's current cells.
		get { return (CellScript[])typeof(GameScript).GetField("cells", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
	}

	protected int[] Board()
	{
		int[] types = new int[64];
		// 64 cells in row-major order at index x + y * 8; an empty cell is stored as -1.
		for (int i = 0; i < 64; i++) types[i] = Cells[i].gem == null ? -1 : (int)Cells[i].gem.gemType;
		return types;
	}

	protected static bool HasRow(int[] t)
	{
		for (int y = 0; y < 8; y++)
			for (int x = 0; x < 8; x++)
			{
				int v = t[x + y * 8];
				// Empty cells and gem types above LastNormalGem never count towards a row.
				if (v < 0 || v > (int)GemType.LastNormalGem) continue;
				// The x < 6 and y < 6 checks keep x + 2 and y + 2 inside the 8-wide board.
				if (x < 6 && t[x + 1 + y * 8] == v && t[x + 2 + y * 8] == v) return true;
				if (y < 6 && t[x + (y + 1) * 8] == v && t[x + (y + 2) * 8] == v) return true;
			}
		return false;
	}

	// Neighbouring cells whose swap makes a row of three, or, with rows false, one that makes none
	protected int[] FindSwap(bool rows)
	{
		int[] board = Board();
		for (int i = 0; i < 64; i++)
			foreach (int j in new[] { i + 1, i + 8 })
			{
				// Only right and down neighbours are tried, so each pair is checked once. The i %
				// 8 == 7 check stops cell 7 from pairing with cell 8 on the next row.
				if (j >= 64 || (j == i + 1 && i % 8 == 7)) continue;
				// Empty cells, types above 20 and equal neighbours are skipped, since swapping two
				// equal gems changes nothing.
				if (board[i] < 0 || board[j] < 0 || board[i] > 20 || board[j] > 20 || board[i] == board[j]) continue;
				int[] t = (int[])board.Clone();
				t[i] = board[j];
				t[j] = board[i];
				// Returns the first qualifying pair in scan order, or null when none exists.
				if (HasRow(t) == rows) return new[] { i, j };
			}
		return null;
	}

	protected void Swap(int[] cells)
	{
		foreach (int cell in cells)
		{
			// Clicks the two cells one after the other at their screen positions under the main
			// camera.
			Vector3 at = Camera.main.WorldToScreenPoint(Cells[cell].transform.position);
			Program.Run("click " + at.x + " " + at.y);
		}
	}

	// Matching swaps until the day ends
	protected void PlayOutTheDay()
	{
		while (Game.m_currentState == GameScript.InGame)
		{
			// Assumes a matching swap exists after every refill; the two-second wait lets catching
			// and refilling settle before the next search.
			Swap(FindSwap(true));
			Play("wait 2");
		}
	}

	// Every day's catch is one of each kind, with no mines to sink the boat
	protected void CatchEverything()
	{
		foreach (LevelGroup group in Settings.gameLevelData.Groups)
			foreach (Level level in group.Levels)
			{
				level.NumBombs = 0;
				foreach (ActiveFish af in level.ActiveFish)
					if (af.Quantity > 0) af.Quantity = 1;
			}
	}

}

public class FishingTests : DayTest
{
	[Fact]
	public void DayStartsWithTheDailyCatchAndATap()
	{
		LoadDay(Settings.Locations.MiamiKeys, 3);
		Engine.RunFor(2);
		string intro = Look.Screen();
		Assert.Contains("Daily Catch", intro);
		// Level 3 is shown as Day 4, because the display counts from one.
		Assert.Contains(") Day 4\n", intro);
		Assert.Contains("CatchFish [fish2]", intro);
		Assert.Contains(") 12\n", intro);
		Assert.Contains(") 30\n", intro);
		Assert.Same(GameScript.DailyCatch, Game.m_currentState);

		Play("click 384 300", "wait 0.5");
		Assert.Same(GameScript.IntroAnim, Game.m_currentState);
		string arriving = Look.Screen();
		Assert.Contains("Keys Finale", arriving);
		Assert.Contains("Boat [trawler]", arriving);
		Assert.Contains("Mine", arriving);
		Play("wait 6");
		Assert.Same(GameScript.InGame, Game.m_currentState);
		// The text || appears once play starts.
		Assert.Contains(") ||\n", Look.Screen());
		Assert.Contains("Fish", Look.Screen());

		// the gulls call again within their interval
		AmbientSound gulls = Game.m_AmbientSounds[1];
		// Pinning both ends of the random interval to 2 seconds and restarting puts the next gull
		// call inside the 3-second wait.
		gulls.m_RandomIntervalMin = gulls.m_RandomIntervalMax = 2;
		gulls.Stop();
		gulls.Play();
		List<string> sounds = RecordSounds();
		Play("wait 3");
		Assert.Contains("ambient_gulls", sounds);
	}

	[Fact]
	public void MatchingSwapCatchesScoresAndRefillsTheBoard()
	{
		StartDay(Settings.Locations.MiamiKeys, 3);
		Play("wait 5");
		Assert.Contains(") Hint\n", Look.Screen());
		int[] move = FindSwap(true);
		List<string> sounds = RecordSounds();
		Swap(move);
		Assert.Contains("SuccesfulSwap", sounds);
		Assert.DoesNotContain("UnsuccesfulSwap", sounds);
		Play("wait 0.3");
		// The $0 text is removed first, so the check only passes when some other dollar amount
		// appears.
		Assert.Contains(") $", Look.Screen().Replace(") $0", ""));
		Play("wait 3");
		Assert.True(Game.scoringScript.getTotalScore() > 0);
		Assert.DoesNotContain(-1, Board());
		Assert.False(HasRow(Board()));
		int remaining = 0;
		for (int i = 0; i < Game.dailyCatch.GetNumFishTypesToCatch(); i++) remaining += Game.dailyCatch.GetFishQuantityRemainingFromIndex(i);
		Assert.True(remaining < 36);
	}

	[Fact]
	public void SwapThatMakesNoRowIsSwappedBack()
	{
		StartDay(Settings.Locations.MiamiKeys, 3);
		int[] before = Board();
		List<string> sounds = RecordSounds();
		Swap(FindSwap(false));
		Assert.Contains("UnsuccesfulSwap", sounds);
		Play("wait 2");
		// The board read before the swap equals the board afterwards, so the gems went back to
		// their cells.
		Assert.Equal(before, Board());
		Assert.Equal(0, Game.scoringScript.getTotalScore());
	}

	[Fact]
	public void ClockRunsDownWarnsAndEndsTheDayAtTimeUp()
	{
		// Cutting this day's time to 25 seconds sets up the checks: five seconds in, the warning
		// has sounded and under 20 remain, and 30 more seconds pass time up.
		Settings.getLevel(0, 3).Time = 25;
		StartDay(Settings.Locations.MiamiKeys, 3);
		List<string> sounds = RecordSounds();
		Play("wait 5");
		Assert.Contains("timer_warning", sounds);
		Assert.True(Game.currentTime < 20);
		Play("wait 30");
		Assert.Same(GameScript.GameOverScores, Game.m_currentState);
		Assert.Contains("Out of time!", Look.Screen());
		Assert.Contains("TimeUp", sounds);
	}

	[Fact]
	public void PauseStopsTheClockAndQuitGoesBackToTheFrontEnd()
	{
		StartDay(Settings.Locations.MiamiKeys, 3);
		Play("tap PauseButton");
		float time = Game.currentTime;
		Assert.Contains("Paused", Look.Screen());
		Play("wait 2");
		// While paused the clock stays exactly equal; after Continue it runs down again.
		Assert.Equal(time, Game.currentTime);
		Play("tap Continue", "wait 1");
		Assert.True(Game.currentTime < time);
		Assert.DoesNotContain("Paused", Look.Screen());

		// Escape reopens the pause menu, and HowToPlay from there shows the location's help image.
		Play("key Escape", "tap HowToPlay");
		Assert.Contains("HelpImage [LocationHelp/help_recast]", Look.Screen());
		Play("tap Back", "tap Quit", "wait 1");
		Assert.Equal("Frontend Scene", Engine.LoadedScene);
	}

	[Fact]
	public void FullCatchEndsTheDayWithItsSummaryAndSavesIt()
	{
		CatchEverything();
		StartDay(Settings.Locations.MiamiKeys, 1);
		PlayOutTheDay();
		// Twelve seconds let the end-of-day sequence finish before the summary is read.
		Play("wait 12");
		Assert.Same(GameScript.GameOverScores, Game.m_currentState);
		string summary = Look.Screen();
		Assert.Contains("Daily catch complete!", summary);
		Assert.Contains("Time bonus", summary);
		Assert.Contains("StarOn [star_on]", summary);
		Assert.Contains(") Next day\n", summary);
		Progression.LevelProgress progress = Settings.progressionData.getLevelProgress(0, 1);
		Assert.True(progress.stars > 0 && progress.score > 0);
		// After Restart the progress is read again; day 2 unlocked and the same day 1 score show
		// that both were saved.
		Restart();
		Assert.True(Settings.progressionData.getLevelProgress(0, 2).unlocked);
		Assert.Equal(progress.score, Settings.progressionData.getLevelProgress(0, 1).score);
	}

	[Fact]
	public void EndOfDayButtonsRetryGoOnOrReturnToTheMap()
	{
		CatchEverything();
		// Sets the location that ReturnToMap shows, so the map later lists Miami Keys' days.
		Settings.SetLocationAndReturnMapScreen(Settings.Locations.MiamiKeys);
		StartDay(Settings.Locations.MiamiKeys, 0);
		PlayOutTheDay();
		Play("wait 12", "tap Retry", "wait 1");
		Assert.Same(GameScript.DailyCatch, Game.m_currentState);
		Assert.Equal(0, Settings.Level);

		Play("click 384 300", "wait 6");
		PlayOutTheDay();
		// Day 1's time is cut to 10 seconds before NextDay loads it, so one swap and 16 seconds
		// end it out of time with no star.
		Settings.getLevelData(0, 1).Time = 10;
		Play("wait 12", "tap NextDay", "wait 1");
		Assert.Equal(1, Settings.Level);
		Assert.Same(GameScript.DailyCatch, Game.m_currentState);

		Play("click 384 300", "wait 6");
		Swap(FindSwap(true));
		Play("wait 16");
		Assert.Contains("Out of time!", Look.Screen());
		Assert.Contains("HighStar0 [star_off]", Look.Screen());
		Play("tap ReturnToMap", "wait 2");
		Assert.Equal("Frontend Scene", Engine.LoadedScene);
		Assert.Contains("Day1 [day_completed]", Look.Screen());
	}

	[Fact]
	public void StarsFollowTheDaysThresholdsWithBonuses()
	{
		StartDay(Settings.Locations.MiamiKeys, 3);
		GameScoringScript scoring = Game.scoringScript;
		Level level = Settings.CurrentLevel;
		// One point below the first threshold gives no stars. A time bonus of 1 crosses that
		// threshold only when bonuses are counted, and a gadget bonus equal to the third threshold
		// reaches three stars.
		scoring.addScore(level.Star1Score - 1);
		Assert.Equal(0, scoring.GetNumStars(true));
		scoring.TimeBonus = 1;
		Assert.Equal(1, scoring.GetNumStars(true));
		Assert.Equal(0, scoring.GetNumStars(false));
		scoring.GadgetBonus = level.Star3Score;
		Assert.Equal(3, scoring.GetNumStars(true));
	}
}
