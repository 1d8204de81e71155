using System.Collections.Generic;

/// <summary>
/// The whole game's level set, read from Resources/Levels by Settings.loadLevels()
/// </summary>
public class FishingTrip
{
	// one group of days per location, in the order of Settings.Locations
	public List<LevelGroup> Groups = new List<LevelGroup>();

	// the fish catalogue, indexed by gem type
	public List<Fish> Fish = new List<Fish>();

	// the level Settings.getTestLevel() returns
	public int TestLocation;
	public int TestLevel;

	// end of day bonuses: per whole second left, and per unused gadget charge
	public int PerSecondBonus;
	/// <summary>
	/// Each of these three is paid per charge of its own gadget left unused at the end of the day.
	/// </summary>
	public int PowerNetBonus;
	public int AquaGrabBonus;
	public int ElectroZapBonus;
}
