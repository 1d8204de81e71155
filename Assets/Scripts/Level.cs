using System.Collections.Generic;

/// <summary>
/// One fishing day
/// </summary>
public class Level
{
	// localisation key of the day's title
	public string Name;

	// length of the day in seconds
	public int Time;

	// mines on the board
	public int NumBombs;

	// recasts at the start of the day, and the times into the day at which more are awarded (0 = none)
	public int Recasts;
	/// <summary>
	/// Counted in seconds, the same unit as Time.
	/// </summary>
	public int AwardRecastTime1;
	public int AwardRecastTime2;
	public int AwardRecastTime3;

	// scores for one, two and three stars
	public int Star1Score;
	public int Star2Score;
	public int Star3Score;

	// rocks: 64 cells, top row first, non zero is a rock (left out when there are none)
	public int[] Grid;

	// the fish in play today and how many of each to catch
	public List<ActiveFish> ActiveFish = new List<ActiveFish>();

	// trapped and frozen fish
	public List<GridItem> GridItems = new List<GridItem>();
}
