/*
 * Drives days of play through DayTest's StartDay and Play commands, then checks board contents,
 * HUD text, recorded sound clips and game state. Gadgets move from the item palette into a
 * column's lobster pot by a screen-space drag, reach the board on the next recast, and fire on a
 * click or a swap. Where no input reaches a case, the tests use reflection on GameScript's private
 * members: they set the no-moves flag, read the active palette size and the platform list, and
 * place a mine. Board() indices run 0 to 63; index % 8 is the column and index + 8 is the cell
 * above.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Gadgets, mines, recasts, rocks, trapped and frozen fish, tutorials and the licence gate,
// in "Fishing Scene" as the Player builds it.
public class GameplayTests : DayTest
{
	/// <summary>
	/// Reads a private instance field of GameScript by reflection and casts it to T. If the name is
	/// wrong, GetField returns null and the read throws.
	/// </summary>
	T Private<T>(string field)
	{
		return (T)typeof(GameScript).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
	}

	int Count(GemType type)
	{
		int n = 0;
		foreach (int t in Board()) if (t == (int)type) n++;
		return n;
	}

	// A gadget charge the palette holds, dragged onto a column's pot or onto the column's bottom cell
	void DropGadget(int item, int column, bool onTheBoard = false)
	{
		// The palette sits under the HUD camera and the pots and cells under the main camera, so
		// each end of the drag is projected through its own camera into screen pixels.
		Vector3 from = Game.m_HUDCamera.WorldToScreenPoint(Game.itemPalette.items[item].transform.position);
		Vector3 to = Camera.main.WorldToScreenPoint(onTheBoard ? Cells[column].transform.position : Game.m_LobsterPots[column].transform.position);
		Play("drag " + from.x + " " + from.y + " " + to.x + " " + to.y);
	}

	[Fact]
	public void GadgetDroppedInAPotComesDownItsColumnAndClearsAroundItWhenTapped()
	{
		StartDay(Settings.Locations.MiamiKeys, 3);
		DropGadget(0, 3);
		// Slot 0 holds no charges at the start of this day, so this first drag leaves the pot
		// empty.
		Assert.True(Game.m_LobsterPots[3].isEmpty());

		Game.itemPalette.addItem(GemType.Power, Vector3.zero);
		Play("wait 0.1");
		// After one Power charge is added, the palette's count label reads 1.
		Assert.Contains(") 1\n", Look.Screen());
		DropGadget(0, 3);
		Assert.False(Game.m_LobsterPots[3].isEmpty());
		Assert.Equal(0, Game.itemPalette.items[0].count);
		Game.itemPalette.addItem(GemType.Hyper, Vector3.zero);
		// A drop on the column's bottom cell fills that column's pot, the same as a drop on the
		// pot itself.
		DropGadget(2, 5, true);
		Assert.Equal(GemType.Hyper, Game.m_LobsterPots[5].item.gemType);

		// The recast brings pot contents onto the board, so the Power gadget from pot 3 must land
		// in column 3.
		Play("tap RecastButton", "wait 4");
		int cell = System.Array.IndexOf(Board(), (int)GemType.Power);
		Assert.Equal(3, cell % 8);
		Vector3 at = Camera.main.WorldToScreenPoint(Cells[cell].transform.position);
		List<string> sounds = RecordSounds();
		Play("click " + at.x + " " + at.y, "wait 3");
		Assert.Contains("PowerNetUsed", sounds);
		Assert.True(Game.scoringScript.getTotalScore() > 0);
		Assert.DoesNotContain((int)GemType.Power, Board());
		Assert.DoesNotContain("PowerNet(Clone)", Look.Screen());
	}

	[Fact]
	public void AquaGrabAndElectroZapperFireFromTheBoard()
	{
		StartDay(Settings.Locations.MiamiKeys, 3);
		Game.itemPalette.addItem(GemType.Lazer, Vector3.zero);
		Game.itemPalette.addItem(GemType.Hyper, Vector3.zero);
		DropGadget(1, 2);
		DropGadget(2, 5);
		Play("tap RecastButton", "wait 4");
		List<string> sounds = RecordSounds();

		int zapper = System.Array.IndexOf(Board(), (int)GemType.Hyper);
		// Uses the right-hand neighbour unless the zapper is in the last column. For example, cell
		// 15 (15 % 8 = 7) pairs with 14.
		int neighbour = zapper % 8 < 7 ? zapper + 1 : zapper - 1;
		int kind = Board()[neighbour];
		// The partner must be an ordinary fish for the swap to count as a move.
		Assert.InRange(kind, 0, (int)GemType.LastNormalGem);
		Swap(new[] { zapper, neighbour });
		Assert.Contains("PowerZapperUsed", sounds);
		Play("wait 4");
		int grab = System.Array.IndexOf(Board(), (int)GemType.Lazer);
		Vector3 at = Camera.main.WorldToScreenPoint(Cells[grab].transform.position);
		Play("click " + at.x + " " + at.y, "wait 0.2");
		Assert.Contains("PowerAquaGrapUsed", sounds);
		Play("wait 4");

		Assert.True(Game.scoringScript.getTotalScore() > 0);
		Assert.DoesNotContain((int)GemType.Hyper, Board());
		Assert.DoesNotContain((int)GemType.Lazer, Board());
	}

	[Fact]
	public void UnusedChargesPayTheirBonusAtTheEndOfAFullDay()
	{
		CatchEverything();
		StartDay(Settings.Locations.MiamiKeys, 1);
		Game.itemPalette.addItem(GemType.Lazer, Vector3.zero);
		Game.itemPalette.addItem(GemType.Hyper, Vector3.zero);
		PlayOutTheDay();
		Play("wait 12");
		int bonus = Game.scoringScript.GadgetBonus;
		// Palette slots 0, 1 and 2 hold Power, Lazer and Hyper charges, which pay the PowerNet,
		// AquaGrab and ElectroZap bonuses. Each unused charge adds its bonus from the level data.
		int expected = Game.itemPalette.items[0].count * Settings.gameLevelData.PowerNetBonus + Game.itemPalette.items[1].count * Settings.gameLevelData.AquaGrabBonus + Game.itemPalette.items[2].count * Settings.gameLevelData.ElectroZapBonus;
		Assert.Equal(expected, bonus);
		// The Lazer and Hyper charges added before the day were never dropped, so each must be
		// part of the bonus.
		Assert.True(bonus >= Settings.gameLevelData.AquaGrabBonus + Settings.gameLevelData.ElectroZapBonus);
	}

	[Fact]
	public void TwoMinesSideBySideExplodeAndSinkTheBoat()
	{
		StartDay(Settings.Locations.MiamiKeys, 3);
		List<string> sounds = RecordSounds();
		int mine = System.Array.IndexOf(Board(), (int)GemType.Bomb);
		int beside = mine % 8 < 7 ? mine + 1 : mine - 1;
		CellScript cell = Cells[beside];
		// the mines' cells have a splash but no bubbles
		Cells[mine].bubblesEffect = cell.bubblesEffect = null;
		cell.gem.makeDeactive();
		// Calls the private addGem(CellScript, GemScript) overload to place a fresh mine in the
		// neighbour's cell, after that cell's own gem is deactivated.
		MethodInfo addGem = typeof(GameScript).GetMethod("addGem", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(CellScript), typeof(GemScript) }, null);
		((GemScript)addGem.Invoke(Game, new object[] { cell, Game.bombObject })).makeActive();
		// The warning clip comes soon after the pair forms. The sinking, the game-over screen and
		// the explosion clip only follow after the longer waits.
		Play("wait 0.3");
		Assert.Contains("mine_imminent", sounds);
		Play("wait 6");
		Assert.True(Game.Trawler.IsSinking());
		Play("wait 10");
		Assert.Same(GameScript.GameOverScores, Game.m_currentState);
		Assert.Contains("Your boat was sunk!", Look.Screen());
		Assert.Contains("Bomb", sounds);
	}

	[Fact]
	public void RecastButtonShufflesTheBoardAndSpendsACharge()
	{
		StartDay(Settings.Locations.MiamiKeys, 3);
		int[] before = Board();
		int recasts = Game.GetNumRecastsAvailable();
		Play("tap RecastButton", "wait 4");
		Assert.Equal(recasts - 1, Game.GetNumRecastsAvailable());
		Assert.NotEqual(before, Board());
		Assert.Same(GameScript.InGame, Game.m_currentState);
		Assert.Contains(") " + (recasts - 1) + "\n", Look.Screen());

		// Setting the private no-moves flag forces the automatic recast without searching for a
		// stuck board.
		typeof(GameScript).GetField("m_bNoMovesLeft", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game, true);
		Play("wait 0.5");
		Assert.Contains("No more moves! Recasting...", Look.Screen());
		Play("wait 4");
		// The automatic recast leaves the count at one below the start, so it spends no charge.
		Assert.Equal(recasts - 1, Game.GetNumRecastsAvailable());
		Assert.False(Game.GetNoMovesLeft());
	}

	[Fact]
	public void RecastsAreAwardedOverTimeWithTheButtonFilling()
	{
		Level level = Settings.getLevel(0, 3);
		// These award times are set on the level object before StartDay, so one recast is awarded
		// at 4 s and a second at 8 s. The button fills between the two and is full after the
		// second.
		level.AwardRecastTime1 = 4;
		level.AwardRecastTime2 = 8;
		StartDay(Settings.Locations.MiamiKeys, 3);
		int recasts = Game.GetNumRecastsAvailable();
		float fill = Game.hudScript.m_RecastButtonMesh.AmountFull;
		Assert.InRange(fill, 0.0f, 0.99f);
		Play("wait 1");
		Assert.True(Game.hudScript.m_RecastButtonMesh.AmountFull > fill);
		Play("wait 3");
		Assert.Equal(recasts + 1, Game.GetNumRecastsAvailable());
		Play("wait 4");
		Assert.Equal(recasts + 2, Game.GetNumRecastsAvailable());
		Assert.Equal(1.0f, Game.hudScript.m_RecastButtonMesh.AmountFull);
	}

	[Fact]
	public void MinePairExplodesOnlyAfterItsDelayWhileBothStayStill()
	{
		StartDay(Settings.Locations.MiamiKeys, 3);
		int first = System.Array.IndexOf(Board(), (int)GemType.Bomb);
		int second = System.Array.LastIndexOf(Board(), (int)GemType.Bomb);
		BombPair pair = new BombPair();
		// Binds the two mine cells with a 0.5 s delay. Neither mine moves while the loop steps the
		// engine.
		pair.Init(Cells[first], Cells[second], 0.5f);
		Assert.True(pair.IsInUse());
		int frames = 0;
		while (!pair.IsTimeToExplode() && frames < 100)
		{
			Engine.Step();
			frames++;
		}
		// The 0.5 s delay is expected to take about 30 engine steps, one either way.
		Assert.Equal(30, frames, 1.0);
		// Rebinds the pair to the cell after the first mine, or the one after that if it holds the
		// second mine. For example, first 10 and second 11 gives cell 12. With no mine pair there,
		// the pair is released and never explodes.
		pair.Init(Cells[first], Cells[(first + 1) % 64 == second ? (first + 2) % 64 : (first + 1) % 64], 0.5f);
		Assert.False(pair.IsTimeToExplode());
		Assert.False(pair.IsInUse());
	}

	[Fact]
	public void GadgetBreakingARockFreesTheTrappedFishBesideIt()
	{
		StartDay(Settings.Locations.YellowSea, 0);
		int[] board = Board();
		foreach (GridItem item in Settings.CurrentLevel.GridItems)
			Assert.Equal(item.Index, board[item.GridPosX + (7 - item.GridPosY) * 8]);
		int rock = System.Array.IndexOf(board, (int)GemType.Rock);
		Assert.True(Cells[rock].isBlocked);
		// Count of fish kinds the board can spawn. Freeing the trapped fish must add one.
		int palette = Private<int>("gemPaletteNumActive");

		Game.itemPalette.addItem(GemType.Power, Vector3.zero);
		DropGadget(0, rock % 8);
		Play("tap RecastButton", "wait 4");
		int gadget = System.Array.IndexOf(Board(), (int)GemType.Power);
		// The rock blocks its cell, so the gadget dropped into that column comes to rest directly
		// above it.
		Assert.Equal(rock + 8, gadget);
		List<string> sounds = RecordSounds();
		Vector3 at = Camera.main.WorldToScreenPoint(Cells[gadget].transform.position);
		Play("click " + at.x + " " + at.y, "wait 3");
		Assert.Contains("PowerRemovesDebris", sounds);
		Assert.Contains("TrappedFishReleased", sounds);
		Assert.DoesNotContain((int)GemType.Rock, Board());
		Assert.False(Cells[rock].isBlocked);
		Assert.Equal(palette + 1, Private<int>("gemPaletteNumActive"));
	}

	[Fact]
	public void FrozenFishWaitsToEnterAfterItsStartTimeAndThawsWhenItsIceBreaks()
	{
		StartDay(Settings.Locations.Antarctic, 0);
		List<MovingPlatform> platforms = Private<List<MovingPlatform>>("m_Platforms");
		Assert.Equal(2, platforms.Count);
		Assert.True(platforms[0].IsActive);
		Assert.True(platforms[1].StartsOffscreen);
		// Private countdown before the off-screen platform enters. It starts within 0 to 10 s and
		// is below zero after an 11 s wait.
		FieldInfo delay = typeof(MovingPlatform).GetField("m_fStartDelay", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.InRange((float)delay.GetValue(platforms[1]), 0.0f, 10.0f);
		Assert.Contains("FrozenFish14", Look.Screen());
		Play("wait 11");
		Assert.True((float)delay.GetValue(platforms[1]) < 0);

		// The ice block is the cell that carries the first, already active platform.
		int ice = System.Array.FindIndex(Cells, c => c.Platform == platforms[0]);
		Assert.True(Cells[ice].isBlocked);
		Game.itemPalette.addItem(GemType.Power, Vector3.zero);
		DropGadget(0, ice % 8);
		Play("tap RecastButton", "wait 4");
		int gadget = System.Array.IndexOf(Board(), (int)GemType.Power);
		List<string> sounds = RecordSounds();
		Vector3 at = Camera.main.WorldToScreenPoint(Cells[gadget].transform.position);
		Play("click " + at.x + " " + at.y, "wait 3");
		Assert.Contains("IceCubeBroken", sounds);
		Assert.False(platforms[0].IsActive);
	}

	[Fact]
	public void TutorialsCloseOnTheirActionsAndAreNotShownAgain()
	{
		StartDay(Settings.Locations.MiamiKeys, 0, false);
		Play("wait 4");
		Assert.True(Game.hudScript.m_Tutorial.IsShowingTutorial());
		Assert.Contains("Swap two fish next to each other", Look.Screen());
		Assert.Contains("Penguin [piccolo]", Look.Screen());
		// the arrow points down from the speech bubble to the daily catch
		Assert.True(Game.hudScript.m_Tutorial.m_HelpArrow.transform.right.y < 0);
		// Each click advances or closes the tutorial. After the last one it is closed and its seen
		// flag is set.
		Play("click 384 600", "wait 4", "click 384 600", "wait 2");
		Assert.False(Game.hudScript.m_Tutorial.IsShowingTutorial());
		Assert.True(Settings.progressionData.GetHaveSeenTutorial(TutorialHud.eTutorialID.Tut00_StartOfFirstGame));

		// Restart reloads the settings from the same PlayerPrefs file, so the seen flag must have
		// been saved there.
		Restart();
		Assert.True(Settings.progressionData.GetHaveSeenTutorial(TutorialHud.eTutorialID.Tut00_StartOfFirstGame));

		StartDay(Settings.Locations.MiamiKeys, 2, false);
		Play("wait 4");
		Assert.Contains("Tap Recast", Look.Screen());
		// currentTime falls while the day runs, so it must be below this value once the tutorial
		// closes and play resumes.
		float time = Game.currentTime;
		Play("click 20 600", "wait 2");
		Assert.False(Game.hudScript.m_Tutorial.IsShowingTutorial());
		Swap(FindSwap(true));
		Play("wait 2");
		Assert.True(Game.scoringScript.getTotalScore() > 0);
		Assert.True(Game.currentTime < time);
	}

	[Fact]
	public void NextDayAfterALocationsLastDayMeetsTheLicenceGate()
	{
		CatchEverything();
		StartDay(Settings.Locations.MiamiKeys, 3);
		PlayOutTheDay();
		Play("wait 8");
		Assert.Contains("Great fishing!", Look.Screen());
		Assert.Contains("Penguin [piccolo]", Look.Screen());
		Play("wait 8");
		Assert.Contains("New location unlocked!", Look.Screen());
		Assert.Contains("Penguin [grumble]", Look.Screen());
		Play("click 384 600", "wait 2", "tap NextDay", "wait 1");
		// The day after the location's last day leads to the unlicensed state. The location stays
		// unchanged.
		Assert.Same(GameScript.GameUnlicensed, Game.m_currentState);
		Assert.False(Globals.m_bGameIsLicensed);
		Assert.Contains("Buy the full game", Look.Screen());
		Assert.Equal(Settings.Locations.MiamiKeys, Settings.Location);
		Play("tap ReturnToMap", "wait 2");
		Assert.Equal("Frontend Scene", Engine.LoadedScene);

		// On the map, the next location is shown but its first day is locked, and tapping its
		// marker stays on the front end.
		Play("tap Play", "tap ArrowForward", "wait 1");
		Assert.Contains("Cisco Pier", Look.Screen());
		Assert.Contains("Day1 [day_locked]", Look.Screen());
		Play("tap LocationMarker", "wait 2");
		Assert.Equal("Frontend Scene", Engine.LoadedScene);
	}
}
