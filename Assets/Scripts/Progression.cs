using UnityEngine;

/// <summary>
/// The player's progress: per location and day the best score, stars and time and whether the
/// day is open; a trophy per location; and which tutorials have been seen. Kept in PlayerPrefs.
/// </summary>
public class Progression
{
	public class LevelProgress
	{
		public int location;
		public int level;
		public int score;
		public int stars;
		public float timeTaken;
		public bool unlocked;
	}

	private LevelProgress[][] m_Levels;
	private bool[] m_Trophies;
	private bool[] m_SeenTutorials;

	//---------------------------
	// load the saved progress; a new game has only the first day of the first location open
	public void initialise()
	{
		int numLocations = Settings.gameLevelData.Groups.Count;
		m_Levels = new LevelProgress[numLocations][];
		m_Trophies = new bool[numLocations];

		for (int location = 0; location < numLocations; ++location)
		{
			int numLevels = Settings.gameLevelData.Groups[location].Levels.Count;
			m_Levels[location] = new LevelProgress[numLevels];

			for (int level = 0; level < numLevels; ++level)
			{
				string key = getKey(location, level);
				LevelProgress progress = new LevelProgress();
				progress.location = location;
				progress.level = level;
				progress.score = PlayerPrefs.GetInt(key + "_score", 0);
				progress.stars = PlayerPrefs.GetInt(key + "_stars", 0);
				// Times are stored as whole milliseconds, so the load divides by 1000. Save must
				// use the same factor.
				progress.timeTaken = PlayerPrefs.GetInt(key + "_time", 0) / 1000.0f;
				// Only location 0, day 0 defaults to open when no key exists yet. A saved 0
				// overrides that default.
				progress.unlocked = PlayerPrefs.GetInt(key + "_unlocked", (location == 0 && level == 0) ? 1 : 0) == 1;
				m_Levels[location][level] = progress;
			}

			m_Trophies[location] = PlayerPrefs.GetInt("trophy" + location, 0) == 1;
		}

		// There is one flag per tutorial id below NumTutorials, and the ids index this array
		// directly.
		m_SeenTutorials = new bool[(int)TutorialHud.eTutorialID.NumTutorials];
		for (int i = 0; i < m_SeenTutorials.Length; ++i)
		{
			m_SeenTutorials[i] = PlayerPrefs.GetInt("tutorial" + i, 0) == 1;
		}
	}

	public void Save()
	{
		for (int location = 0; location < m_Levels.Length; ++location)
		{
			foreach (LevelProgress progress in m_Levels[location])
			{
				string key = getKey(location, progress.level);
				PlayerPrefs.SetInt(key + "_score", progress.score);
				PlayerPrefs.SetInt(key + "_stars", progress.stars);
				// The cast truncates, so 1.2349 s is stored as 1234 and loads back as 1.234 s.
				PlayerPrefs.SetInt(key + "_time", (int)(progress.timeTaken * 1000.0f));
				PlayerPrefs.SetInt(key + "_unlocked", progress.unlocked ? 1 : 0);
			}
			PlayerPrefs.SetInt("trophy" + location, m_Trophies[location] ? 1 : 0);
		}
		PlayerPrefs.Save();
	}

	private static string getKey(int location, int level)
	{
		return "progress" + location + "_" + level;
	}

	//---------------------------
	public LevelProgress getLevelProgress(int location, int level)
	{
		return m_Levels[location][level];
	}

	// the progress of a day of the level data
	public LevelProgress getLevelProgress(Level level)
	{
		for (int location = 0; location < m_Levels.Length; ++location)
		{
			// Locations are searched in order and the first group holding this Level wins. A Level
			// in no group gives null.
			int index = Settings.gameLevelData.Groups[location].Levels.IndexOf(level);
			if (index >= 0)
			{
				return m_Levels[location][index];
			}
		}
		return null;
	}

	public bool IsFinalLevelAtLocation(LevelProgress progress)
	{
		return progress.level == m_Levels[progress.location].Length - 1;
	}

	// the day after this one: the next location's first day after a final day, or null after the last
	private LevelProgress getNextLevelProgress(LevelProgress progress)
	{
		if (!IsFinalLevelAtLocation(progress))
		{
			return m_Levels[progress.location][progress.level + 1];
		}
		if (progress.location + 1 < m_Levels.Length)
		{
			return m_Levels[progress.location + 1][0];
		}
		return null;
	}

	public bool IsNextLevelUnlocked(LevelProgress progress)
	{
		LevelProgress next = getNextLevelProgress(progress);
		return next != null && next.unlocked;
	}

	// opens the next day; clearing a location's final day also wins its trophy
	public void unLockNextLevel(LevelProgress progress)
	{
		// The trophy is granted even on the last location, where there is no next day to open.
		if (IsFinalLevelAtLocation(progress))
		{
			m_Trophies[progress.location] = true;
		}

		LevelProgress next = getNextLevelProgress(progress);
		if (next != null)
		{
			next.unlocked = true;
		}
	}

	public bool IsLocationTrophyAwarded(int location)
	{
		return m_Trophies[location];
	}

	public int GetHighestLocationUnlockedByPlayer()
	{
		// The loop stops above 0, so location 0 is the fallback even when its first day is locked.
		for (int location = m_Levels.Length - 1; location > 0; --location)
		{
			if (m_Levels[location][0].unlocked)
			{
				return location;
			}
		}
		return 0;
	}

	//---------------------------
	public bool GetHaveSeenTutorial(TutorialHud.eTutorialID tutorialID)
	{
		return m_SeenTutorials[(int)tutorialID];
	}

	public void SetHaveSeenTutorial(TutorialHud.eTutorialID tutorialID, bool bSeen)
	{
		m_SeenTutorials[(int)tutorialID] = bSeen;
		// The key is written here, but only Save() calls PlayerPrefs.Save.
		PlayerPrefs.SetInt("tutorial" + (int)tutorialID, bSeen ? 1 : 0);
	}
}
