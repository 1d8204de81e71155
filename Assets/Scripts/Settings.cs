using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// This class handles the settings for the game i.e. levels and high scores
/// It uses static members so the data can be changed without the
/// object being present.
/// </summary>
public class Settings
{
	/// <summary>
	/// The different types of game mode
	/// </summary>
	public enum GameModes
	{
		/// <summary>
		/// The story mode is where the player progresses through a number of levels
		/// Each level has to be completed before the player can go onto the next level
		/// </summary>
		StoryMode,
		
		/// <summary>
		/// Quick play is where the player selects a single level to play
		/// </summary>
		QuickPlay,
		
		/// <summary>
		/// In this mode the player is set objective to complete as fast as possible
		/// or get over 50% of the way as fast as possible
		/// If they fail the level is done
		/// </summary>
		Challenge,

		/// <summary>
		/// In free play the player can pay a roll at a location using all the sonar types
		/// The weather etc changes over time
		/// </summary>
		FreePlay,
	};

	public enum Locations
	{
		MiamiKeys,
		CiscoPier,
		YellowSea,
		Antarctic,
		
		/// <summary>
		/// This is a count, not a location. Keep it last.
		/// </summary>
		NumLocations,
	};
	
	public const int DefaultTargetFrameRate = 60;
	public const int PausedTargetFrameRate = 60;

	/// <summary>
	/// This is indexed by (int)Location, so the order must match Locations, with one path per
	/// location.
	/// </summary>
	private static string[] m_locationHelpImagePaths = { "LocationHelp/help_recast",
														 "LocationHelp/help_blockage",
														 "LocationHelp/help_release_fish",
														 "LocationHelp/help_frozen_fish" };

	public static string LocationHelpImagePath
	{
		// Location set to NumLocations is out of range here and throws.
		get { return m_locationHelpImagePaths[(int)Location]; }
	}
	
	//---------------------------
	public static bool bInitialised = false;
	
	// user profiles
	public static UserProfile[] Profiles = new UserProfile[8];
	public static UserProfile currentProfile = null;
	
	// what's the current game mode?
	public static GameModes GameMode = GameModes.QuickPlay;
	
	/// <summary>
	/// This is indexed by (int)GameMode, so it needs one slot per GameModes value.
	/// </summary>
	public static HiScoreTableData[] hiScoreTables = new HiScoreTableData[4];
	public static int lastScore = 0;
	
	public static Locations Location = Locations.MiamiKeys;

	// The player's current level E.G. which level have the unlocked
	public static int Level = 0;

	/// <summary>
	/// Back to middle or back to map? Depends on how we entered front end (e.g. if we'd
	/// completed level then clicked back to map)
	/// </summary>
	public static FrontEndScreens FrontEndEntryPoint = FrontEndScreens.MainMenu;
	
	public enum FrontEndScreens
	{
		MainMenu,
		MapMenu
	};

	// select a location and return to the map screen when entering the front end
	public static void SetLocationAndReturnMapScreen( Locations location )
	{
		Location = location;
		FrontEndEntryPoint = FrontEndScreens.MapMenu;
	}
	
	//----------------------
	// load initial stuff rather than in awake
	public static void initialise()
	{
		// The flag is set before loading, so if loading throws, later calls still skip it.
		if ( !bInitialised )
		{
			bInitialised = true;

			// A missing key keeps the current value. A stored 0 means false and any other value
			// means true.
			GemScript.use3DGems = PlayerPrefs.GetInt("3dgems", GemScript.use3DGems?1:0)==0?false:true;

			// Only a stored 1 counts as low spec, matching the 1/0 that LowSpec writes.
			m_bLowSpec = PlayerPrefs.GetInt("lowspec", 0) == 1;
			
			Application.targetFrameRate = DefaultTargetFrameRate;
			
			loadLevels();
			loadProgression();
		}
	}
	
	//-------------------------

	// once the selected game mode's high scores have been loaded use this to return the
	// data
	public static HiScoreTableData getScoreTable()
	{
		int gameMode = (int)GameMode;
		return hiScoreTables[gameMode]; 
	}
	
	//--------------------

	public static void saveScoreTables()
	{
	}

	// load level data
	public static FishingTrip gameLevelData;
	public static void loadLevels()
	{
		// The "as" cast gives null if the asset is missing or not text, and that fails at .text.
		TextAsset textAsset = Resources.Load("Levels") as TextAsset;
				
		TextReader tr = new StringReader(textAsset.text);
        XmlSerializer serializer = new XmlSerializer(typeof(FishingTrip));
        object gameNodesObject = serializer.Deserialize(tr);
        gameLevelData = (FishingTrip)gameNodesObject;

		tr.Close();
	}

	// load test data
	public static Level getTestLevel()
	{
		if ( !bInitialised )
			initialise();
		
		int location = gameLevelData.TestLocation;
		int level = gameLevelData.TestLevel;
		
		return getLevel ( location, level );
	}

	// return the data for this level
	public static Level CurrentLevel = null;
	public static Level getLevel( int location, int level )
	{
		if ( ! bInitialised )
			initialise();
		
		// Unlike getLevelData, this also records CurrentLevel. A bad index throws before it
		// changes.
		CurrentLevel = gameLevelData.Groups[ location ].Levels[ level ];

		return gameLevelData.Groups[ location ].Levels[ level ];
	}
	
	//-----------------
	// load in progress, does a save exist? etc
	public static Progression progressionData = null;
	public static void loadProgression()
	{
		progressionData = new Progression();
		progressionData.initialise();
	}
	
	// return progress for this level
	public static Progression.LevelProgress getLevelProgress( Level level )
	{
		// This needs initialise to have run, or progressionData is null.
		return progressionData.getLevelProgress( level);
	}
	// return level data for the current game mode
	public static Level getLevelData( int level )
	{
		return getLevelData( (int)Location, level );
	}
	
	// return the level data
	public static Level getLevelData( int location, int level )
	{
		// There is no initialise check here, so gameLevelData must already be loaded.
		return gameLevelData.Groups[ location ].Levels[ level ];
	}
	
	public static bool		m_bLowSpec = false;
	/// <summary>
	/// The setter saves to PlayerPrefs straight away, where initialise reads it back.
	/// </summary>
	public	static bool		LowSpec { get { return m_bLowSpec; } set { m_bLowSpec = value; PlayerPrefs.SetInt( "lowspec", (m_bLowSpec?1:0) ); } }
}
