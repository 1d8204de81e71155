/*
 * Checks the loaded level data and the Progression object from the settings that GameTest loads
 * fresh for each test. Level data checks cover counts, index order, grid layout rules and
 * localized names across every level of every location. Progression checks cover the unlock chain
 * within and across locations, trophies, and how progress and seen tutorials persist after Restart
 * rereads the same PlayerPrefs file.
 */
using System.Collections.Generic;
using Xunit;

// The level file and the player's progression.
public class LevelDataTests : GameTest
{
	[Fact]
	public void LevelFileHasFourLocationsAFishCatalogueAndEveryKindOfGridItem()
	{
		FishingTrip trip = Settings.gameLevelData;
		Assert.Equal((int)Settings.Locations.NumLocations, trip.Groups.Count);
		Assert.True(trip.Groups[0].Levels.Count >= 4);
		Assert.Equal(15, trip.Fish.Count);
		// Fish are stored in index order, so trip.Fish[i] is the fish with Index i.
		for (int i = 0; i < trip.Fish.Count; i++) Assert.Equal(i, trip.Fish[i].Index);
		Assert.True(trip.PerSecondBonus > 0 && trip.PowerNetBonus > 0 && trip.AquaGrabBonus > 0 && trip.ElectroZapBonus > 0);

		Level trapped = Settings.getLevel((int)Settings.Locations.YellowSea, 0);
		// getLevel also makes the returned level the current one.
		Assert.Same(trapped, Settings.CurrentLevel);
		GridItem candidate = trapped.GridItems.Find(item => item.Type == GridItem.eType.Candidate);
		Assert.Equal(64, trapped.Grid.Length);
		// The trapped fish's kind must be one of the level's active fish.
		Assert.Contains(trapped.ActiveFish, af => af.Fish.Index == candidate.Index);

		List<GridItem> frozen = Settings.getLevel((int)Settings.Locations.Antarctic, 0).GridItems;
		Assert.True(frozen.TrueForAll(item => item.Type == GridItem.eType.IceBlockFish));
		// At least one frozen fish starts outside the 8 columns and enters after a positive start
		// time.
		Assert.Contains(frozen, item => (item.GridPosX < 0 || item.GridPosX >= 8) && item.StartTime > 0);

		// Rocks and the fish trapped beside them sit on the bottom row, with no cells under them to fall into or leave empty
		foreach (LevelGroup group in trip.Groups)
			foreach (Level level in group.Levels)
			{
				Assert.NotEqual(level.Name, LocalizationSystem.getSingleton.getLocalizedString(level.Name));
				// Grid rows count down from the top, so only the last row, cells 56 to 63, may
				// hold items. Levels with no grid are skipped.
				for (int i = 0; level.Grid != null && i < 56; i++) Assert.Equal(0, level.Grid[i]);
				foreach (GridItem item in level.GridItems.FindAll(item => item.Type == GridItem.eType.Candidate))
				{
					Assert.Equal(7, item.GridPosY);
					// Cells 55 + X and 57 + X lie left and right of the fish on row 7. For
					// example, X 3 checks cells 58 and 60. At X 0, cell 55 is in row 6 and must be
					// 0, so only the right-hand rock can count.
					Assert.True(level.Grid[55 + item.GridPosX] != 0 || level.Grid[57 + item.GridPosX] != 0);
				}
			}
	}

	[Fact]
	public void NewGameOpensOnlyTheFirstDayAndDaysOpenInOrderAcrossLocations()
	{
		Progression progression = Settings.progressionData;
		Progression.LevelProgress first = progression.getLevelProgress(0, 0);
		Assert.True(first.unlocked);
		Assert.False(progression.getLevelProgress(0, 1).unlocked);
		Assert.False(progression.getLevelProgress(1, 0).unlocked);
		Assert.Equal(0, progression.GetHighestLocationUnlockedByPlayer());
		// Looking up by Level returns the same LevelProgress object as looking up by location and
		// day.
		Assert.Same(first, progression.getLevelProgress(Settings.getLevel(0, 0)));

		Assert.False(progression.IsNextLevelUnlocked(first));
		progression.unLockNextLevel(first);
		Assert.True(progression.IsNextLevelUnlocked(first));
		Assert.True(progression.getLevelProgress(0, 1).unlocked);

		int finalDay = Settings.gameLevelData.Groups[0].Levels.Count - 1;
		Progression.LevelProgress final = progression.getLevelProgress(0, finalDay);
		Assert.True(progression.IsFinalLevelAtLocation(final));
		Assert.False(progression.IsFinalLevelAtLocation(first));
		Assert.False(progression.IsLocationTrophyAwarded(0));
		// Unlocking past a location's final day opens day 0 of the next location and awards that
		// location's trophy.
		progression.unLockNextLevel(final);
		Assert.True(progression.getLevelProgress(1, 0).unlocked);
		Assert.True(progression.IsLocationTrophyAwarded(0));
		Assert.Equal(1, progression.GetHighestLocationUnlockedByPlayer());

		Progression.LevelProgress last = progression.getLevelProgress(3, Settings.gameLevelData.Groups[3].Levels.Count - 1);
		// The last day of the last location has no next day, so the call leaves it reporting
		// nothing unlocked.
		progression.unLockNextLevel(last);
		Assert.False(progression.IsNextLevelUnlocked(last));
	}

	[Fact]
	public void ProgressAndSeenTutorialsSurviveARestart()
	{
		Progression.LevelProgress first = Settings.progressionData.getLevelProgress(0, 0);
		first.score = 1234;
		first.stars = 2;
		first.timeTaken = 61.5f;
		Settings.progressionData.unLockNextLevel(first);
		Settings.progressionData.SetHaveSeenTutorial(TutorialHud.eTutorialID.Tut04_RecastIntro, true);
		// Saves to the PlayerPrefs file that Restart reads back.
		Settings.progressionData.Save();

		Restart();

		Progression.LevelProgress reloaded = Settings.progressionData.getLevelProgress(0, 0);
		Assert.Equal(1234, reloaded.score);
		Assert.Equal(2, reloaded.stars);
		Assert.Equal(61.5f, reloaded.timeTaken, 3);
		Assert.True(Settings.progressionData.getLevelProgress(0, 1).unlocked);
		Assert.True(Settings.progressionData.GetHaveSeenTutorial(TutorialHud.eTutorialID.Tut04_RecastIntro));
		Assert.False(Settings.progressionData.GetHaveSeenTutorial(TutorialHud.eTutorialID.Tut05_TrappedFish));
	}
}
