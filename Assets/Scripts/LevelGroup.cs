using System.Collections.Generic;

/// <summary>
/// The days at one location
/// </summary>
public class LevelGroup
{
	// localisation key of the location's title
	public string Name;

	// the days, in order; the last one is the location's final day
	public List<Level> Levels = new List<Level>();
}
