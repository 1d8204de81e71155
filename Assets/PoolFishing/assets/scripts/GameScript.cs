/*
 * Runs one day of a match-three fishing puzzle on an 8×8 grid of CellScript cells, as a state
 * machine whose nested state classes step from setup through a catch intro, play and board recasts
 * to the end-of-day screens. Fish, gadgets, rocks and frozen fish come from pools built in Awake,
 * and the addGem overloads hand them to cells. In each active frame UpdateGame reads input, finds
 * and removes matches, sets off gadgets and bombs, refills columns, scans for remaining moves and
 * updates the hint. Shared flags such as bFindMovesFinished, bResetValidMoves and
 * m_bResettingBoard pace the move scan, hinting and refills across frames and states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GameScript : StateMachine<GameScript>
{
	/// <summary>
	/// Cells are indexed x + y * gridSize with row 0 at the bottom. The bomb bit masks and
	/// addBombs' draw from 0 to 63 both depend on this width of 8.
	/// </summary>
	public const int gridSize = 8;
	/// <summary>
	/// Each pooled gem type gets this many instances, and addGem returns null once all of them are
	/// in use.
	/// </summary>
	private const int poolSize = 32;
	
	/// <summary>
	/// Shared state instances. ChangeState switches between them, and each one receives the owning
	/// GameScript in Enter, Execute and Exit.
	/// </summary>
	public static State<GameScript> StartGame = new GameScript.state_StartGame();
	public static State<GameScript> DailyCatch = new GameScript.state_DailyCatch();
	public static State<GameScript> IntroAnim = new GameScript.state_IntroAnim();
	public static State<GameScript> InGame = new GameScript.state_InGame();
	public static State<GameScript> Recast = new GameScript.state_Recast();
	public static State<GameScript> Recast2 = new GameScript.state_Recast2();
	public static State<GameScript> Recast3 = new GameScript.state_Recast3();
	public static State<GameScript> BoatLeaving = new GameScript.state_BoatLeaving();
	public static State<GameScript> OutOfTime = new GameScript.state_OutOfTime();
	public static State<GameScript> BoatSinking = new GameScript.state_BoatSinking();
	public static State<GameScript> GameOver = new GameScript.state_GameOver();
	public static State<GameScript> GameOverScores = new GameScript.state_GameOverScores();
	public static State<GameScript> EndOfGameAd = new GameScript.state_EndOfGameAd();
	public static State<GameScript> GameUnlicensed = new GameScript.state_GameUnlicensed();
	
	/// <summary>
	/// Message hashes that state_InGame.OnMessage compares to start a player recast or to restart
	/// the day.
	/// </summary>
	private static Hash m_RestartHash = Hash.MakeHash( "Restart" );
	private static Hash m_RecastHash = Hash.MakeHash( "Recast" );
	
	public int PoolSize { get { return poolSize; } }
	
	public override GameScript getOwner()
	{
		return this;
	}
	
	public int numBombs = 3;
	public float fallDelay = 0.05f;
	/// <summary>
	/// Seconds left on the clock. getLevelData overwrites this and startTime from the level, and
	/// startTime - currentTime is the elapsed time used for recast awards and for the time taken.
	/// </summary>
	public float currentTime = 90.0f;
	public float startTime = 180.0f;

	public float timeAwardPerGem = 0.5f;
	public float timeSpeedIncreasePerLevel = 0.01f;

	public float helpTime = 4.0f;
	public float botDelay = 3.0f;
	public float m_BombExplodeAfterTime = 0.6f;
	
	FishingScene m_FishingScene;
	public Camera gameCamera;
	public Camera[] m_GameCameras;
	public Camera m_HUDCamera;
	
	public OceanScript m_Ocean;
	public GameObject fishes;
	public GameObject items;
	
	public CellScript cellObject;
	/// <summary>
	/// Fish indices. The first gemPaletteNumActive entries can spawn at random; the entries after
	/// them are trapped fish waiting to be released. Each value is also used directly as a row of
	/// gemPools.
	/// </summary>
	public int[] gemPalette;
	/// <summary>
	/// Size of the active front part of gemPalette. SetFishNoLongerTrapped increases it as fish are
	/// freed.
	/// </summary>
	int gemPaletteNumActive;
	public GemScript bombObject;
	public LevelItems[] m_LevelItems;
	private LevelItems m_CurLevelItems;
	
	public LightningBolt lightingBolt;
	
	public ParticleEmitter hintEffect;
	
	public Material[] boltMaterials;
	
	public bool botPlayer = false;
	
	/// <summary>
	/// Fixed table of bomb pairs waiting to explode. AddBombPair fills it and UpdateBombPairs
	/// drains it.
	/// </summary>
	private BombPair[] m_BombPairs;
	/// <summary>
	/// Maps a bomb's on-screen slot (row * gridSize + col, taken from its transform) to the cell
	/// that owns it. checkForTwoBombs rebuilds it on every call.
	/// </summary>
	private CellScript[] m_CellForBombPos;
	public BombWarningSounds m_BombWarningSounds;

	public GameObject cursor;	
	public ScoreItemScript scoreItem;
	private GameObject m_ScoreItemParentGO;
	public SfxScript sfxScript;
	public HudScript hudScript;
	public TrawlerScript Trawler;
	public GameScoringScript scoringScript;
	public ItemPaletteScript itemPalette;
	public DailyCatchScript dailyCatch;
	
	private GameObject m_PoolLightning;
	private GameObject m_PoolGems;
	private GameObject m_PoolItems;
	private GameObject m_PoolRocks;
	private GameObject m_PoolFrozenFish;
	
	private GemScript[] itemObjects;
	private GemScript[] gemObjects;
	public GemScript[] frozenFish;

	/// <summary>
	/// Cells whose gems this frame's match pass will mark for removal. findGemsInRows clears it at
	/// the start of each pass.
	/// </summary>
	private ArrayList rowRemovalGems = new ArrayList();
	/// <summary>
	/// Filled one grid row per frame by findMoves. validMoves holds fish that can make a match with
	/// one swap; validMovesSpecial holds gadgets that can be used.
	/// </summary>
	private List<CellScript> validMoves = new List<CellScript>();
	private List<CellScript> validMovesSpecial = new List<CellScript>();
	
	[System.Serializable]
	public class Sounds
	{
		public SoundUtil.AudioClipAndVolume m_MineSurfacing;
		public SoundUtil.AudioClipAndVolume m_PowerGadgetPickup;
		public SoundUtil.AudioClipAndVolume m_PowerGadgetDrop;
		public SoundUtil.AudioClipAndVolume m_PowerNetEarned;
		public SoundUtil.AudioClipAndVolume m_PowerAquaGrapEarned;
		public SoundUtil.AudioClipAndVolume m_PowerZapperEarned;
		public SoundUtil.AudioClipAndVolume m_PowerNetUsed;
		public SoundUtil.AudioClipAndVolume m_PowerAquaGrapUsed;
		public SoundUtil.AudioClipAndVolume m_PowerZapperUsed;
		public SoundUtil.AudioClipAndVolume m_SelectedFish;
		public SoundUtil.AudioClipAndVolume m_UnsuccesfulSwap;
		public SoundUtil.AudioClipAndVolume m_SuccesfulSwap;
		public SoundUtil.AudioClipAndVolume m_TrappedFishReleased;
		public SoundUtil.AudioClipAndVolume m_FrozenFishMoves;
		public SoundUtil.AudioClipAndVolume m_PowerRemovesDebris;
		public SoundUtil.AudioClipAndVolume m_IceCubeBroken;
		public SoundUtil.AudioClipAndVolume m_Bubble;
		public SoundUtil.AudioClipAndVolume m_Bomb;
		public SoundUtil.AudioClipAndVolume m_BoatExplosionSplash;
		public SoundUtil.AudioClipAndVolume m_BoatSinkingAlarm;
		public SoundUtil.AudioClipAndVolume m_CaughtAllFishOfType;
		public SoundUtil.AudioClipAndVolume m_RecastAwarded;
		public SoundUtil.AudioClipAndVolume m_Recast;
		public SoundUtil.AudioClipAndVolume m_TimeUp;
        public SoundUtil.AudioClipAndVolume m_TimeUpGrumbleSwears;
        public SoundUtil.AudioClipAndVolume m_TimeUpGrumbleSwears2;		
		public SoundUtil.AudioClipAndVolume m_LevelComplete;
		public SoundUtil.AudioClipAndVolume m_LevelLost;
        public SoundUtil.AudioClipAndVolume[] m_MatchSounds;
		public float m_MaxMatchTime = 2.0f;
		public SoundUtil.AudioClipAndVolume m_SuperSuccess3Stars;
		
		public SoundUtil.AudioClipAndVolume m_TutorialPenguinSlidesOn;
		public SoundUtil.AudioClipAndVolume m_TutorialPenguinSlidesOff;
		public SoundUtil.AudioClipAndVolume m_TutorialPiccoloTalks;
		public SoundUtil.AudioClipAndVolume m_TutorialPiccoloTalks2;
		public SoundUtil.AudioClipAndVolume m_TutorialGrumbleTalks;
		public SoundUtil.AudioClipAndVolume m_TutorialGrumbleTalks2;
	}
	
	public Sounds m_Sounds;
	public AmbientSound[] m_AmbientSounds;
	/// <summary>
	/// Countdown that keeps a chain of matches within m_MaxMatchTime of each other on rising match
	/// sounds; m_nMatchIndex is the position in that chain.
	/// </summary>
	private float m_fMatchTimer = 0.0f;
	private int	m_nMatchIndex = 0;

	private int[] rocks;
	
	private int level = 0;	
	private CellScript[] cells;
	
	/// <summary>
	/// Scratch buffer for the run findGemsInRows is scanning. A run can't be longer than one grid
	/// line, so gridSize entries are enough.
	/// </summary>
	private CellScript[] rowOfGems;
	/// <summary>
	/// Set once findMoves has scanned every row. Hints wait for it, and it stays set until a reset
	/// is requested.
	/// </summary>
	private bool bFindMovesFinished = false;
	/// <summary>
	/// Set when a gem starts falling this frame. It holds back the hint countdown.
	/// </summary>
	private bool m_bGemMovementThisFrame = false;
	private int rowLength = 0;
	private int rowCount = 0;
	private int rowType = -1;
	private float x_spacing = 1.0f;
	private float y_spacing = 1.0f;
	private GemType[] m_GemTypes;
	
	/// <summary>
	/// The two cells of the last accepted swap. They are kept until their gems stop animating so
	/// that processHyperGems and findNewSpecialGems can tell player moves apart from cascades.
	/// </summary>
	CellScript[] swappedCells = new CellScript[2];
	
	/// <summary>
	/// Preallocated GemRow objects reused on every scan. A line of 8 holds at most two runs of
	/// three, so one scan records at most 8 lines × 2 directions × 2 runs = 32 rows.
	/// </summary>
	private GemRow[] rows = new GemRow[100];
	
	private int numSuccesiveSwaps = 0;

	private float botTimer = 0.0f;
	private float fTimer = 0;
	private float nextHelp = 0;
	
	private bool bScoringOn = true;
	LightningBoltInstance[] bolts;
	
	private bool bHintVisible = false;
	private float m_fHintShownTime = 0.0f;
	private CellScript m_HintCell;
	
	private int stars = -1;
	
	/// <summary>
	/// Asks findMoves to throw away its partial results and start again from row 0 on its next
	/// call.
	/// </summary>
	private bool bResetValidMoves = false;

	/// <summary>
	/// Indexed [type row, instance]. Rows are laid out as fish first, then items, then the
	/// location's rocks, then frozen fish.
	/// </summary>
	private GemScript[,] gemPools;
	private int totalGemsAndItems = 0;
	/// <summary>
	/// First pool row of the rocks and of the frozen fish. Example: with 6 fish, 3 items and 2
	/// rocks, the rocks start at row 9 and the frozen fish at row 11.
	/// </summary>
	private int m_RocksOffset = 0;
	private int m_FrozenFishOffset = 0;
	
	private bool m_bCheatTimePaused = false;

	/// <summary>
	/// The clock stops while a tutorial is shown or the cheat pause is on. Otherwise it drops by
	/// the frame time and can go below zero, which UpdateGame treats as time up.
	/// </summary>
	public void UpdateTime()
	{
		bool bTutorialShowing = false;
		if ( ( hudScript != null ) &&
		   ( hudScript.m_Tutorial != null ) )
		{
			bTutorialShowing = hudScript.m_Tutorial.IsShowingTutorial();
		}
		
		if ( ( bTutorialShowing == false ) &&
			 ( m_bCheatTimePaused == false ) )
		{
			currentTime -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// While false, addGem only initialises pooled gems and doesn't show them. restartGame clears
	/// it while the board is built under the bobbing intro.
	/// </summary>
	private bool m_bActivateGems = true;
	private bool m_bMouseDown = false;
	/// <summary>
	/// Slot 0 holds the current press and slot 1 the previous one. This lets two separate taps on
	/// neighbouring cells make a swap, as well as a single swipe.
	/// </summary>
	private Vector3	tapStart0 = new Vector3();
	private bool	tapValid0 = false;
	private bool tapIsSwipe0 = false;
	private Vector3	tapEnd0 = new Vector3();
	private Vector3	tapStart1 = new Vector3();
	private bool	tapValid1 = false;
	private bool tapIsSwipe1 = false;
	private Vector3 curPos = new Vector3();
	/// <summary>
	/// Cell under the latest press. findTappedSpecialGems consumes it in the same frame.
	/// </summary>
	private CellScript tapCell = null;
	private CellScript[] hCell = new CellScript[4];
    private ArrayList specialGems = new ArrayList();
	
	/// <summary>
	/// Next grid row findMoves will scan.
	/// </summary>
	private int y_pos;
	
	private GameOverReason gameOver = GameOverReason.None;
	public float GetTimeSinceTutorialShown() { return m_fTimeSinceTutorialShown; }
	
	private float m_fTimeSinceTutorialShown = 0.0f;
	
	private bool m_bNoMovesLeft = false;
	
	public bool GetNoMovesLeft() { return m_bNoMovesLeft; }
	
	private bool m_bNextLevelUnlocked = false;
	public bool WasNextLevelUnlocked() { return m_bNextLevelUnlocked; }
	
	private int m_PrevHighscore = 0;
	public int GetHighscoreBeforeGame() { return m_PrevHighscore; }
	
	private int m_PrevStars = 0;
	public int GetStarsBeforeGame() { return m_PrevStars; }
	
	private List<MovingPlatform> m_Platforms;
	/// <summary>
	/// Per grid row, a platform waiting off the left edge ([row,0]) or the right edge ([row,1]). It
	/// enters when the edge cell of that row empties.
	/// </summary>
	private MovingPlatform[,] m_PlatformsWaiting;

	/// <summary>
	/// Pools are built here, before Start calls ChangeState(StartGame), because restartGame and
	/// createGrid draw from them. The level item set is picked by location index modulo the array
	/// length, so with 3 sets, location 4 uses set 1.
	/// </summary>
	private void Awake()
	{
		m_FishingScene = (FishingScene) FindObjectOfType( typeof( FishingScene ) );
		LocalizationSystem.getSingleton.InitTextMeshes( m_FishingScene.gameObject );

		m_CurLevelItems = m_LevelItems[ (int)Settings.Location % m_LevelItems.Length ];
				
		if( fishes != null )
		{
			gemObjects = fishes.GetComponentsInChildren<GemScript>( true );
		}
		if( items != null )
		{
			itemObjects = items.GetComponentsInChildren<GemScript>( true );
		}
		createGemPools();
		
		CreateScoreItemPool();
		
		// One GemRow for each run that a single scan can record, allocated once so no allocation
		// happens per frame.
		for( int i = 0;i < 100;i ++ )
		{
			rows[i] = new GemRow();
		}

		// Cleared and refilled on every checkForTwoBombs call.
		m_CellForBombPos = new CellScript[ gridSize * gridSize ];
	}
	
	public BombsBobbingUpAnim BombsBobbingUpAnim;
	
	private GameObject m_PowerNetParentGO;
	public PowerNetAnim m_PowerNetAnim;
	PowerNetAnim[] m_PowerNetAnims = null;
	
	private GameObject m_AquaGrabParentGO;
	public AquaGrabAnim m_AquaGrabAnim;
	AquaGrabAnim[] m_AquaGrabAnims = null;
	
	public LobsterPot[]	m_LobsterPots;
	
	private bool m_bIsAutoRecast = false;
	private bool m_bWasLowSpec = false;
	public GameObject m_FPSText;
	public AnimationClip m_GemAliveNoScaleAnim;
	
	void OnDestroy()
	{
		ReleaseAnims();
	}

	private void ReleaseAnims()
	{
	}

	/// <summary>
	/// Lightning and gadget animation pools sit under inactive holder objects. The board itself is
	/// created later, in StartGame's Enter, through restartGame.
	/// </summary>
	void Start()
	{		
		if( lightingBolt != null )
		{
			if ( m_PoolLightning == null )
			{
				m_PoolLightning = new GameObject( "PoolLightning" );
				m_PoolLightning.transform.parent = m_FishingScene.transform;
				m_PoolLightning.active = false;
			}
			
			// Each link of a hyper gem's chain uses two bolt instances, so at most 10 links can
			// show at once.
			bolts = new LightningBoltInstance[20];
			
			for( int i = 0;i < bolts.Length;i ++ )
			{
				bolts[i] = new LightningBoltInstance( lightingBolt, m_PoolLightning );
			}
		}

		m_PowerNetAnims = InitGadgetAnimPool<PowerNetAnim>( m_PowerNetAnim, 10, ref m_PowerNetParentGO, "PoolPowerNets" );
		m_AquaGrabAnims = InitGadgetAnimPool<AquaGrabAnim>( m_AquaGrabAnim, 10, ref m_AquaGrabParentGO, "PoolAquaGrabbers" );
		
		
		if ( ( hudScript != null ) &&
			 ( hudScript.pauseMenu != null ) )
		{
			hudScript.pauseMenu.gameObject.SetActiveRecursively( false );
			
			EnableGameCameras( true );
		}
		
		if ( scoringScript != null )
		{
			scoringScript.reset();
		}
		
		m_bWasLowSpec = Settings.LowSpec;
		
		ChangeState( StartGame );
	}
	
	/// <summary>
	/// With bExclHUD true, every camera except the HUD camera is switched. When the others are
	/// turned off, the HUD camera clears to a solid colour so stale frames don't show through; in
	/// every other case it keeps CameraClearFlags.Nothing and draws over the game view.
	/// </summary>
	private void EnableGameCameras( bool bEnable, bool bExclHUD )
	{
		int nCameras = m_GameCameras.Length;
		for ( int nCur = 0; nCur < nCameras; ++nCur )
		{
			if ( ( bExclHUD == false ) ||
				 ( m_GameCameras[nCur] != m_HUDCamera ) )
			{
				m_GameCameras[nCur].enabled = bEnable;
			}
		}
		if ( ( bEnable == false ) &&
			 ( bExclHUD == true ) )
		{
			m_HUDCamera.clearFlags = CameraClearFlags.SolidColor;
		}
		else
		{
			m_HUDCamera.clearFlags = CameraClearFlags.Nothing;
		}
	}
	
	private void EnableGameCameras( bool bEnable )
	{
		EnableGameCameras( bEnable, false );
	}
	
	public void EnableGameCamerasEndOfDay()
	{
		EnableGameCameras( false, true );
	}
	
	/// <summary>
	/// Time.timeScale is forced back to 1 on every logic tick before the current state runs. Escape
	/// opens the pause menu. The second branch notices that GamePaused was cleared while the menu
	/// is still shown, then hides the menu and restores cameras, ambient sound and music.
	/// </summary>
	public override void UpdateLogic( float fTime )
	{
		Time.timeScale = 1.0f;
		
		base.UpdateLogic(fTime);
		
		if ( Input.GetKeyDown(KeyCode.Escape) &&
			 ( hudScript != null ) &&
			 ( hudScript.pauseMenu != null ) )
		{
			PauseGame();
		}
		else if ( ( Globals.GamePaused == false ) &&
				  ( hudScript != null ) &&
				  ( hudScript.pauseMenu != null ) &&
				  ( hudScript.pauseMenu.gameObject.active == true) )
		{
			hudScript.pauseMenu.gameObject.SetActiveRecursively( false );
			EnableGameCameras( true );
			MuteAmbientSounds( false );
			if ( MusicMgr.getSingleton != null )
			{
				MusicMgr.TransitToInGameMusic();
			}
		}
		
		// Switching to low spec during a day stops ambient sound and music once; m_bWasLowSpec
		// keeps this from repeating on later frames.
		if ( ( m_bWasLowSpec == false ) &&
			 ( Settings.LowSpec == true ) )
		{
			StopAmbientSounds();
			MusicMgr.getSingleton.Stop( 0.5f );
			
			m_bWasLowSpec = Settings.LowSpec;
		}
	}
	
	/// <summary>
	/// Pausing hides the game cameras and silences ambient sound, bomb warnings and music until
	/// UpdateLogic sees GamePaused cleared.
	/// </summary>
	public void PauseGame()
	{
		// Don't allow pause screen at the end of the game breaks Daily Catch screen, particularly back button
		if ( ( m_currentState != DailyCatch ) &&
			 ( m_currentState != GameOverScores ) )
		{
			Globals.GamePaused = true;
		
			if ( hudScript.pauseMenu != null )
			{
				hudScript.pauseMenu.gameObject.SetActiveRecursively( true );
				
				EnableGameCameras( false );
				
				MuteAmbientSounds( true );
				if ( MusicMgr.getSingleton != null )
				{
					MusicMgr.getSingleton.StopNow();
				}
			}
		}
	}
	
	public void ShowLoadingScreen( string sceneToLoad )
	{
		if ( hudScript.m_LoadingScreen != null )
		{
			hudScript.m_LoadingScreen.gameObject.SetActiveRecursively( true );
			
			hudScript.m_LoadingScreen.sceneToLoad = sceneToLoad;
			
			EnableGameCameras( false );
		}
	}
	
	/// <summary>
	/// Escape only clears the flag. The menu is hidden on the next UpdateLogic by the branch that
	/// checks GamePaused.
	/// </summary>
	public override void UpdatePaused( float fTime )
	{
		base.UpdatePaused(fTime);
		
		if ( Input.GetKeyDown(KeyCode.Escape) )
		{
			Globals.GamePaused = false;
		}
	}
	
	/// <summary>
	/// Rebuilds every gem pool and reads the cell spacing from the cell template's box collider,
	/// which createGrid and checkForTwoBombs use for placement.
	/// </summary>
	public void createGemPools()
	{
		if( gameCamera == null )
		{
			gameCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		}
		
		rowOfGems = new CellScript[gridSize];
              
		if( cellObject != null && cellObject.collider is BoxCollider )
		{
			x_spacing = ((BoxCollider)cellObject.collider).size.x;
			y_spacing = ((BoxCollider)cellObject.collider).size.y;
		}
		
		// Rows needed in gemPools: one per fish template, item template, rock template and frozen
		// fish template.
		totalGemsAndItems = gemObjects.Length + itemObjects.Length + m_CurLevelItems.m_Rocks.Length + frozenFish.Length;
		
		if ( gemPools != null )
		{
			for( int i = 0;i < totalGemsAndItems;i ++ )
			{
				for( int j = 0;j < poolSize;j ++ )
				{
					DestroyImmediate(gemPools[i,j].gameObject);
				}
			}
		}
		
		gemPools = new GemScript[totalGemsAndItems,poolSize];
		
		int gemPoolOffset = 0;
		InitGemPool( gemPoolOffset, gemObjects, ref m_PoolGems, "PoolGems" );
		gemPoolOffset += gemObjects.Length;
		
		bool bNoSpeedReductionConstraint = Settings.LowSpec;

		//	Use the alive animation without scaling, or none at all on low spec machines
		if ( ( bNoSpeedReductionConstraint == true ) ||
			 ( m_GemAliveNoScaleAnim != null ) )
		{
			for( int i = 0; i < gemObjects.Length; ++i )
			{
				for( int j = 0; j < poolSize; j++ )
				{
					GemScript gem = gemPools[i,j];
					
					// On low spec the fish get no alive animation at all. Otherwise the
					// non-scaling clip replaces the GemAlive clip. Only the fish rows are touched,
					// because they are the only rows filled at this point.
					gem.aliveAnim = ( bNoSpeedReductionConstraint == true ) ? null : m_GemAliveNoScaleAnim;
					
					if ( gem.animation != null )
					{
						gem.animation.clip = m_GemAliveNoScaleAnim;
						gem.animation.RemoveClip( "GemAlive" );
						
						if ( bNoSpeedReductionConstraint == false )
						{
							gem.animation.AddClip( m_GemAliveNoScaleAnim, "GemAliveNoScale" );
						}
					}
				}
			}
		}
		
		InitGemPool( gemPoolOffset, itemObjects, ref m_PoolItems, "PoolItems" );
		gemPoolOffset += itemObjects.Length;
		
		// Item rows follow the fish rows, so rocks start right after them.
		m_RocksOffset = gemPoolOffset;
		InitGemPool( gemPoolOffset, m_CurLevelItems.m_Rocks, ref m_PoolRocks, "PoolRocks" );
		gemPoolOffset += m_CurLevelItems.m_Rocks.Length;
		
		// Frozen fish rows come last.
		m_FrozenFishOffset = gemPoolOffset;
		InitGemPool( gemPoolOffset, frozenFish, ref m_PoolFrozenFish, "PoolFrozenFish" );
	}
	
	/// <summary>
	/// Fills poolSize instances for each template, starting at row poolOffset. A null template
	/// leaves its row of gemPools null. Instances are deactivated and parked under an inactive
	/// holder until addGem moves one under the grid.
	/// </summary>
	private void InitGemPool( int poolOffset, GemScript[] gemObjects, ref GameObject parentGO, string parentGOName )
	{
		if ( parentGO == null )
		{
			parentGO = new GameObject( parentGOName );
			parentGO.transform.parent = m_FishingScene.transform;
			parentGO.active = false;
		}
		
		int numGemObjects = gemObjects.Length;
		for ( int gemObjIndex = 0; gemObjIndex < numGemObjects; ++gemObjIndex )
		{
			if ( gemObjects[gemObjIndex] != null )
			{
				for ( int PoolIndex = 0; PoolIndex < poolSize; ++PoolIndex )
				{
					GemScript gemInstance = (GemScript)Instantiate( gemObjects[gemObjIndex] );
					gemInstance.makeDeactive();
					gemInstance.transform.parent = parentGO.transform;
					
					gemPools[gemObjIndex + poolOffset, PoolIndex] = gemInstance;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns null when no template is set. Otherwise it instantiates poolSize copies under an
	/// inactive holder created on first use; the callers pass 10, which shadows the class constant.
	/// </summary>
	private T[] InitGadgetAnimPool<T>( T templateAnim, int poolSize, ref GameObject parentGO, string parentGOName ) where T: MonoBehaviour
	{
		if ( templateAnim == null )
		{
			return null;
		}
		
		if ( parentGO == null )
		{
			parentGO = new GameObject( parentGOName );
			parentGO.transform.parent = m_FishingScene.transform;
			parentGO.active = false;
		}
		
		T[] gadgetAnims = new T[poolSize];
		for ( int i = 0; i < poolSize; ++i )
		{
			GameObject gameObject = (GameObject)Instantiate( templateAnim.gameObject );
			gadgetAnims[i] = gameObject.GetComponent<T>();
			gadgetAnims[i].transform.parent = parentGO.transform;
		}
		
		return gadgetAnims;
	}
		
	/// <summary>
	/// Rebuilds the whole board. Old cells and their gems are released first. Then 64 cells are
	/// laid out centred on this transform and filled with random fish, ready-made matches are
	/// rerolled, and trapped fish, platforms, rocks and bombs are added in that order.
	/// </summary>
	public void createGrid()
	{
		if( cells != null )
		{
			foreach( CellScript cell in cells )
			{
				if( cell.gem != null )
				{
					cell.gem.makeDeactive();
				}
				
                DestroyImmediate(cell.gameObject);
			}
			
			cells = null;
		}

		if( cellObject != null && gemPalette != null)
        {
			// grid_half spans seven spacings, the distance between the first and last cell
			// centres. With spacing 1 and this transform at x 0, the columns therefore run from
			// -3.5 to 3.5.
			Vector3 grid_half = new Vector3( (x_spacing * 7.0f) * 0.5f, ( y_spacing * 7.0f ) * 0.5f, 0.0f );
			Vector3 cur_position = transform.position - grid_half;
			Vector3 cell_position = Vector3.zero;
			cells = new CellScript[ gridSize * gridSize ];
			
			m_GemTypes = new GemType[cells.Length];
			
			for ( int i = 0; i < gridSize; ++i )
			{
				cell_position.y = cur_position.y + i * y_spacing;

				for ( int j = 0; j < gridSize; ++j )
				{
					cell_position.x = cur_position.x + j * x_spacing;
					
					CellScript cellScript = (CellScript)Instantiate( cellObject );
					cellScript.transform.position = cell_position;
					cellScript.transform.parent = transform;
					
					cellScript.x = j;
					cellScript.y = i;
					
					addGem( cellScript );
					
					// Stored at x + y * gridSize, the layout that getCell(int, int) and every
					// flat-index neighbour calculation rely on.
					cells[j + i * gridSize] = cellScript;
				}
			}
			
			// Each lobster pot is moved onto its column's x and hidden until the intro animation
			// shows it.
			if ( ( m_LobsterPots != null ) &&
				 ( m_LobsterPots.Length == gridSize ) )
			{
				for ( int col = 0; col < gridSize; ++col )
				{
					LobsterPot curPot = m_LobsterPots[col];
					Transform potTrans = curPot.transform;
					
					Vector3 gridPos = potTrans.position;
					gridPos.x = cur_position.x + ( col * x_spacing );
					potTrans.position = gridPos;
					
					curPot.gameObject.SetActiveRecursively( false );
				}
			}
			
			createGridRemoveRows();
			
			AddGridItems();
			
			addRocks();
			
			addBombs( numBombs );
			
			// On low spec, each cell's bubble emission rates are quartered and its explosion
			// emission rates halved.
			if( Settings.LowSpec == true) 
			{
				for( int i = 0; i < gridSize * gridSize ; ++i )
				{
					ParticleEmitter emitter = cells[i].bubblesEffect;
					emitter.minEmission /= 4;
					emitter.maxEmission /= 4;
					
					emitter = cells[i].explodeBubblesEffect;
					emitter.minEmission /= 4;
					emitter.maxEmission /= 4;
					
					emitter = cells[i].explodeEffect;
					emitter.minEmission /= 2;
					emitter.maxEmission /= 2;
				}
			}
		}
    }
	
	/// <summary>
	/// Shows or hides one pot per column. Low spec turns the pot animation off; a normal show
	/// starts the pots at random points in their animation.
	/// </summary>
	private void ShowLobsterPots( bool bShow )
	{
		if ( ( m_LobsterPots != null ) &&
			 ( m_LobsterPots.Length == gridSize ) )
		{
			const int numCols = gridSize;
			for ( int col = 0; col < numCols; ++col )
			{
				LobsterPot curPot = m_LobsterPots[col];				
				curPot.gameObject.SetActiveRecursively( bShow );
				
				if ( Settings.LowSpec == true )
				{
					curPot.DisableAnimation();
				}
				else if ( bShow == true )
				{
					curPot.RandomiseAnimStartTimes();
				}
			}
		}
	}
	
	/// <summary>
	/// Repeats the match scan and rerolls every matched fish until a pass finds no match. Scoring
	/// is turned off around the loop so rerolls don't count toward the catch or the score.
	/// </summary>
	private void createGridRemoveRows()
	{
		bool bFinished = false;
		bScoringOn = false;
		
		while( !bFinished )
		{
			bFinished = true;
			findValidCells();
			findGemsInRows();
			addRowGemsToRemoveList();
			
			if( rowRemovalGems.Count > 0 )
			{
				bFinished = false;
				foreach( CellScript cellScript in rowRemovalGems )
				{
					if( cellScript.gem != null )
					{
						cellScript.gem.makeDeactive();
						cellScript.gem = null;
						addGem( cellScript );
					}
				}
			}
		}
		
		bScoringOn = true;
	}
	
	/// <summary>
	/// Refill step of a recast. It fills every empty cell, rerolls matches, then puts back numBombs
	/// bombs.
	/// </summary>
	private void ResetBoardAddGems()
	{
		foreach ( CellScript cellScript in cells )
		{
			if ( cellScript.gem == null )
			{
				addGem( cellScript );
			}
		}
		
		createGridRemoveRows();
		addBombs( numBombs );
	}
	
	/// <summary>
	/// A queued gadget in this column's item-palette slot takes priority over a random fish, and
	/// taking it empties the slot. Otherwise a fish is drawn uniformly from the active part of
	/// gemPalette: with 4 active entries, Random.Range(0, 4) gives 0 to 3.
	/// </summary>
	private GemScript addGem( CellScript cell )
	{
		if( itemPalette != null && !itemPalette.slots[ cell.x ].isEmpty() )
		{
			ItemScript itemScript = itemPalette.slots[ cell.x ].item;
			GemType gemType = itemScript.gemType;
			itemPalette.slots[ cell.x ].clearItem();
			
			GemScript retGemScript = null;
			
			// Finds the item template whose type matches the queued gadget.
			foreach( GemScript gs in itemObjects )
			{
				if( gs.gemType == gemType )
				{
					retGemScript = addGem( cell, gs );
				}
			}
			
			
			if ( Settings.Location == Settings.Locations.MiamiKeys )
			{
				Tutorial( TutorialHud.eTutorialID.Tut02_GadgetLaunched, cell );
			}
			

			return retGemScript;
		}
		else
		{
			int numGems = gemPaletteNumActive;
			
			int randGem = UnityEngine.Random.Range( 0, numGems );
			
			return addGem( cell, gemPalette[ randGem ] );
		}
	}
	
	/// <summary>
	/// Looks up the pool row whose first instance has the template's gem type. Returns null if no
	/// row matches.
	/// </summary>
	private GemScript addGem( CellScript cell, GemScript refGem )
	{
		int numPoolTypes = totalGemsAndItems;
		for ( int poolIndex = 0; poolIndex < numPoolTypes; ++poolIndex )
		{
			if ( gemPools[poolIndex, 0].gemType == refGem.gemType )
			{
				return addGem( cell, poolIndex );
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Takes the first unused instance in pool row index and gives it to the cell. While
	/// m_bActivateGems is false the gem is only initialised, not shown. Returns null when all
	/// poolSize instances are in use.
	/// </summary>
	private GemScript addGem( CellScript cell, int index )
	{
		GemScript retGemScript = null;
		
		for( int i = 0;i < poolSize; i ++ )
		{
			if( !gemPools[ index, i ].m_bUsed )
			{
				retGemScript = gemPools[index,i];
				retGemScript.m_bUsed = true;
				
				if ( m_bActivateGems == true )
				{
					retGemScript.makeActive();
				}
				else
				{
					retGemScript.InitGem();
				}
				
				retGemScript.transform.parent = transform;
				cell.addGem( retGemScript );

				return retGemScript;
			}
		}
		
		return null;
	}
	
	private void setToRemoveGem( CellScript cell )
	{
		setToRemoveGem( cell, false );
	}
	
	/// <summary>
	/// Marks the cell's gem for removal and applies its side effects once: catch scoring for an
	/// ordinary fish while scoring is on, the explosion for a bomb, and a sound plus trapped-fish
	/// release for a rock. The early return on an already marked gem keeps a fish from being scored
	/// twice and ends the chained gadget recursion.
	/// </summary>
	private void setToRemoveGem( CellScript cell, bool bBubbles )
	{
		bBubbles = true;
		if( cell.gem != null )
		{
			if ( cell.gem.isToRemove() ) { return; }
			
			if( dailyCatch != null && bScoringOn && cell.gem.isGem() )
			{
				bool bCaughtAll;
				// The catch is scored only when addCaughtFish returns true. bCaughtAll reports
				// that this was the last fish of its type.
				if ( dailyCatch.addCaughtFish( (int)cell.gem.gemType, out bCaughtAll ) == true )
				{			
					Fish fish = Settings.gameLevelData.Fish[(int)cell.gem.gemType];
					
					addScoreText( fish.Worth, cell.transform.position);
					
					if( scoringScript != null )
					{
						scoringScript.addScore( fish.Worth );
					}
					
					if ( bCaughtAll == true )
					{
						SoundUtil.PlaySFX( m_Sounds.m_CaughtAllFishOfType );
					}
				}
			}
			
			if( cell.gem.isBomb() )
			{
				SoundUtil.PlaySFX( m_Sounds.m_Bomb );
				cell.triggerExplosion();
			}
			if ( cell.gem.isRock() )
			{
				// A rock standing on a platform plays the ice sound; any other rock plays the
				// debris sound.
				if ( cell.Platform != null )
				{
					SoundUtil.PlaySFX( m_Sounds.m_IceCubeBroken );
				}
				else
				{
					SoundUtil.PlaySFX( m_Sounds.m_PowerRemovesDebris );
				}
				
				CheckForRockReleasingFish( cell );
			}
			
			cell.gem.setToRemove();
		}
		if( bBubbles )
		{
            cell.triggerBubbles();
        }
	}
	
	/// <summary>
	/// Checks the four neighbours of a broken rock in the order left, right, below, above, and
	/// releases only the first trapped fish it finds. The bound tests keep the flat index from
	/// wrapping into the next or previous row.
	/// </summary>
	private void CheckForRockReleasingFish( CellScript rockCell )
	{
		int col = rockCell.x;
		int row = rockCell.y;
		int rockCellIndex = col + ( row * gridSize );
		
		CellScript adjacentCell;
		CellScript	trappedFishCell = null;
		
		if ( col > 0 )
		{
			adjacentCell = cells[rockCellIndex - 1];
			if ( ( adjacentCell.gem != null ) &&
				 ( IsTrappedFish( adjacentCell.gem ) == true ) )
			{
				trappedFishCell = adjacentCell;
			}
		}
		
		if ( ( trappedFishCell == null ) &&
			 ( col < gridSize - 1 ) )
		{
			adjacentCell = cells[rockCellIndex + 1];
			if ( ( adjacentCell.gem != null ) &&
				 ( IsTrappedFish( adjacentCell.gem ) == true ) )
			{
				trappedFishCell = adjacentCell;
			}
		}
		
		if ( ( trappedFishCell == null ) &&
			 ( row > 0 ) )
		{
			adjacentCell = cells[rockCellIndex - gridSize];
			if ( ( adjacentCell.gem != null ) &&
				 ( IsTrappedFish( adjacentCell.gem ) == true ) )
			{
				trappedFishCell = adjacentCell;
			}
		}
		
		if ( ( trappedFishCell == null ) &&
			 ( row < gridSize - 1 ) )
		{
			adjacentCell = cells[rockCellIndex + gridSize];
			if ( ( adjacentCell.gem != null ) &&
				 ( IsTrappedFish( adjacentCell.gem ) == true ) )
			{
				trappedFishCell = adjacentCell;
			}
		}

		if ( trappedFishCell != null )
		{
			int fishIndex = (int)trappedFishCell.gem.gemType;
			
			SetFishNoLongerTrapped( fishIndex );
		}
	}
	
	/// <summary>
	/// Searches only the trapped tail of gemPalette, so a fish type that has already been released
	/// no longer counts as trapped.
	/// </summary>
	private bool IsTrappedFish( GemScript gem )
	{
		int gemType = (int)gem.gemType;
		
		for ( int i = gemPaletteNumActive; i < gemPalette.Length; ++i )
		{
			if ( gemPalette[i] == gemType )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Moves the released fish into the active part of gemPalette by swapping it with the first
	/// trapped entry, then increases the active count. Example: palette [2,5,7,9] with 2 active;
	/// releasing 9 (slot 3) swaps it with 7, giving [2,5,9,7] with 3 active. A fish not in the
	/// trapped tail changes nothing and plays no sound.
	/// </summary>
	private void SetFishNoLongerTrapped( int fishIndex )
	{
		int index = gemPaletteNumActive;
		for ( ; index < gemPalette.Length; ++index )
		{
			if ( gemPalette[index] == fishIndex )
			{
				break;
			}
		}
		
		if ( index < gemPalette.Length )
		{
			if ( index == gemPaletteNumActive )
			{
				++gemPaletteNumActive;
			}
			else
			{
				// Swap entries
				int swapFishIndex = gemPalette[gemPaletteNumActive];
				gemPalette[gemPaletteNumActive] = fishIndex;
				gemPalette[index] = swapFishIndex;
				
				++gemPaletteNumActive;
			}
			
			SoundUtil.PlaySFX( m_Sounds.m_TrappedFishReleased );
		}
	}
	
	/// <summary>
	/// Runs when a cell has just emptied. A platform in the left or right neighbour that moves
	/// toward this cell, is idle and carries a settled live gem is told to move in. Only when
	/// neither neighbour has a platform may a waiting platform enter: a left-side one at column 0,
	/// a right-side one at the last column. Nothing happens while a recast is in progress.
	/// </summary>
	private void CheckForMovingPlatformEntry( CellScript cell )
	{
		if ( m_bResettingBoard == true )
		{
			return;
		}
		
		bool hasNeighbour = false;
		
		// adjacent cells must be marked as valid,
		//  i.e. clear from other processes still working on them
		int x = cell.x;
		int y = cell.y;
		for ( int moveType = 0; moveType < 2; ++moveType )
		{
			int moveDirX = ( moveType == 0 ) ? -1 : 1;
			CellScript cellNeighbour = getCell( x + moveDirX, y );
			
			if ( ( cellNeighbour != null ) &&
				 ( cellNeighbour.Platform != null ) )
			{
				MovingPlatform adjacentPlatform = cellNeighbour.Platform;
				
				hasNeighbour = true;
				
				// moveType 0 looks left (moveDirX -1) and needs a platform moving +1, that is,
				// toward this cell. moveType 1 is the mirror case.
				if ( ( cellNeighbour.gem != null ) &&
					 ( cellNeighbour.gem.isMoving() == false ) &&
					 ( cellNeighbour.gem.isDead() == false ) &&
					 ( adjacentPlatform.MoveDir == -moveDirX ) &&
					 ( adjacentPlatform.IsMoving == false ) )
				{
					adjacentPlatform.Move( cellNeighbour, cell );
				}
			}
		}
		
		// no neighbour then check if platform should be entering row now
		if ( hasNeighbour == false )
		{
			// hasn't stopped next to a platform, check if new one should be placed
			if ( ( x == 0 ) && 
				 ( m_PlatformsWaiting[y,0] != null ) )
			{
				if ( m_PlatformsWaiting[y,0].PlatformEnteringView( cell ) == true )
				{
					m_PlatformsWaiting[y,0] = null;
				}
			}
			else if ( ( x == gridSize - 1 ) && 
					  ( m_PlatformsWaiting[y,1] != null ) )
			{
				if ( m_PlatformsWaiting[y,1].PlatformEnteringView( cell ) == true )
				{
					m_PlatformsWaiting[y,1] = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Advances every platform created by AddGridItems, once per UpdateGame.
	/// </summary>
	private void UpdatePlatforms()
	{
		int numPlatforms = m_Platforms.Count;
		for ( int i = 0; i < numPlatforms; ++i )
		{
			m_Platforms[i].UpdatePlatform();
		}
	}
	
	/// <summary>
	/// Resets scoring, HUD, level data and every per-day flag, then rebuilds the grid. getLevelData
	/// must run before createGrid because it sets gemPalette, rocks and numBombs. The previous best
	/// score and stars are captured before play so the end screens can compare against them.
	/// m_bActivateGems is off only while createGrid runs.
	/// </summary>
	private void restartGame( bool bActivateGems )
	{
		if ( scoringScript != null )
		{
			scoringScript.reset();
		}
		if ( hudScript != null )
		{
			hudScript.reset();
		}
		
		
		
		getLevelData();
		nextHelp = helpTime;
		bResetValidMoves = true;
		m_bNoMovesLeft = false;
		bFindMovesFinished = false;
		validMoves.Clear();
		validMovesSpecial.Clear();
		numSuccesiveSwaps = 0;
		level = 0;
		stars = -1;
		
		m_bNextLevelUnlocked = false;
		Progression.LevelProgress prevBestScore = Settings.progressionData.getLevelProgress( Settings.CurrentLevel );
		m_PrevHighscore = prevBestScore.score;
		m_PrevStars = prevBestScore.stars;
		
		tapValid0 = tapValid1 = false;
		tapCell = null;
		m_bMouseDown = false;
		if( cursor != null )
		{
			cursor.SetActiveRecursively( false );
		}
		
		gameOver = GameOverReason.None;
		
		m_bNoMovesLeft = false;
		
		m_bActivateGems = bActivateGems;
		
		createGrid();
		
		m_bActivateGems = true;
		
		m_bResettingBoard = false;
		
		InitResetBoardAvailable();
		
		InitBombPairs();
	
		hideHint();
		m_fHintShownTime = 0.0f;
		m_fTimeSinceTutorialShown = 0.0f;
	}
	
	public bool isGameOver()
	{
		return ( gameOver != GameOverReason.None );
	}
	
	public GameOverReason getGameOverReason()
	{
		return gameOver;
	}
	
	/// <summary>
	/// Stores the day's total for other scenes; GameOverScores calls it after endOfLevel.
	/// </summary>
	private void endOfGame()
	{
		if ( scoringScript != null )
		{
			Settings.lastScore = scoringScript.getTotalScore();
		}
	}
	
	/// <summary>
	/// Builds gemPalette with the level's free fish first and its trapped fish after them,
	/// registers catch targets for fish with a positive quantity, and loads the clock and the bomb
	/// count. Example: fish A (free), B (trapped), C (free) give [A, C, B] with 2 active. Without
	/// level data, the preset palette is used and all of it counts as active.
	/// </summary>
	private void getLevelData()
	{
		Level levelData = Settings.getLevel( (int)Settings.Location, Settings.Level );
		if( levelData != null )
		{
			rocks = levelData.Grid;
			
			dailyCatch.clear();
			int numGemsActive = 0;
			gemPalette = new int[ levelData.ActiveFish.Count ];
			gemPaletteNumActive = 0;
			int[] trappedFish = new int[ levelData.ActiveFish.Count ];
			int numTrappedFish = 0;
			foreach( ActiveFish af in levelData.ActiveFish )
			{
				if ( IsActiveFishTrapped( af, levelData ) == true )
				{
					trappedFish[numTrappedFish] = af.Fish.Index;
					++numTrappedFish;
				}
				else
				{
					gemPalette[numGemsActive] = af.Fish.Index;
					++numGemsActive;
				}
				
				if ( af.Quantity > 0 )
				{
					dailyCatch.addFishToCatch( af.Fish.Index, af.Quantity );
				}
			}

			gemPaletteNumActive = numGemsActive;
			for ( int trappedIndex = 0; trappedIndex < numTrappedFish; ++trappedIndex )
			{
				gemPalette[numGemsActive + trappedIndex] = trappedFish[trappedIndex];
			}
			
			dailyCatch.initialise();
			
			numBombs = levelData.NumBombs;
			currentTime = levelData.Time;
			startTime = levelData.Time;
			
			if( itemPalette != null )
			{
				itemPalette.setAvailable( levelData, this ); 
			}
		}
		else
		{
			gemPaletteNumActive = gemPalette.Length;
		}
	}
	
	/// <summary>
	/// A fish counts as trapped when any of the level's grid items of type Candidate or
	/// IceBlockFish carries its index.
	/// </summary>
	private bool IsActiveFishTrapped( ActiveFish af, Level data )
	{
		int fishIndex = af.Fish.Index;
		
		foreach ( GridItem item in data.GridItems )
		{
			if ( item.Index == fishIndex )
			{
				if ( ( item.Type == GridItem.eType.Candidate ) ||
					 ( item.Type == GridItem.eType.IceBlockFish ) )
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	private void CreateScoreItemPool()
	{
		if ( m_ScoreItemParentGO == null )
		{
			m_ScoreItemParentGO = new GameObject( "PoolScoreItems" );
			m_ScoreItemParentGO.transform.parent = m_FishingScene.transform;
		}
	}
	
	/// <summary>
	/// Each scored catch instantiates a new floating label under the pool holder. The label shows
	/// the fish's worth with a dollar sign in front.
	/// </summary>
	private void addScoreText( int score, Vector3 pos)
	{
		if( scoreItem != null )
		{
			ScoreItemScript scoreScript = (ScoreItemScript)Instantiate( scoreItem );
			scoreScript.transform.parent = m_ScoreItemParentGO.transform;
			scoreScript.textMesh.text = "$" + score;
			scoreScript.setPosition( pos, 1.5f);
			scoreScript.gameObject.SetActiveRecursively(true);
		}
	}
	
	private void levelUp()
	{		
		level ++;
		if( hudScript != null )
		{
			hudScript.setLevel( level );
		}
		
		if( scoringScript != null )
		{
			scoringScript.levelUp( level );
		}
	}
	
	private bool testForLevelUp()
	{
		return false;
	}
	
	/// <summary>
	/// Fraction of the day that has passed. startTime 180 with 45 seconds left gives 1 - 0.25 =
	/// 0.75; the clamp keeps overtime at 1.
	/// </summary>
	public float GetGameTimeRatio()
	{
		return Mathf.Clamp01( ( 1.0f - ( currentTime / startTime ) ) );
	}
	
	private const int m_ResetBoardCountMax = 1;
	/// <summary>
	/// Recasts the player can still use. It starts at the level's allowance and grows with the
	/// timed awards.
	/// </summary>
	private int m_ResetBoardCount;
	/// <summary>
	/// Number of timed awards already given. It selects which award time UpdateRecasts checks next.
	/// </summary>
	private int m_NumAwardedRecasts = 0;
	
	public int GetNumRecastsAvailable() { return m_ResetBoardCount; }
	
	private void	UpdateGame()
	{
		UpdateGame( true );
	}
	
	/// <summary>
	/// True from DoResetBoardHideGems until ResetBoardShowNewGems. While it is set, columns aren't
	/// refilled, platforms don't enter and hints stay hidden.
	/// </summary>
	private bool	m_bResettingBoard;
	
	/// <summary>
	/// One board tick. With bActive false (the recast and end states) the clock, input, goal checks
	/// and match removal are skipped, but bomb pairs, recast awards, clearing of dead gems, refills
	/// and the move scan still run so the board keeps settling. The order matters: matches are
	/// marked before dead gems are cleared, clearing opens the gaps that refills fill, and the move
	/// scan sees this frame's board.
	/// </summary>
	private void	UpdateGame( bool bActive )
	{
		m_bGemMovementThisFrame = false;
		
		updateLightningBolts();
		
		if( bActive == true && gameOver == GameOverReason.None )
		{
			UpdateTime();
			
			if( startTime > 0.0F )
			{
				float timeRemaining = currentTime / startTime;
				
				if( hudScript != null )
				{
					hudScript.updateTime( timeRemaining );
				}
			}
								
			// Check Goal
			if ( ( dailyCatch != null ) && 
				 ( dailyCatch.isComplete() == true ) )
			{
				// A completed catch wins over time running out in the same frame.
				gameOver = GameOverReason.Complete;
			}
			else if ( ( currentTime < 0f ) ||
					  ( Cheats.CheckTimeUp() == true ) )
			{
				SoundUtil.PlaySFX( m_Sounds.m_TimeUp );
				gameOver = GameOverReason.TimeUp;
			}
			
			checkForTwoBombs();
			
			if ( Cheats.CheckPause() == true )
			{
				m_bCheatTimePaused = !m_bCheatTimePaused;
			}
			// A positive value from the cheat asks for a catch worth that many stars. If it can't
			// be arranged, the day ends as time up.
			int pendingStarOverride = Cheats.CheckCatchComplete();
			if ( pendingStarOverride > 0 )
			{
				if ( Cheats.SetDailyCatchForNumStars( pendingStarOverride, this ) == false )
				{
					gameOver = GameOverReason.TimeUp;
				}
			}
			
			if ( dailyCatch != null )
			{
				dailyCatch.UpdateFlashingFish();
			}
			
			// Check for gadget buttons with no charges
			itemPalette.CheckForUnusedGadgets();
		}
		
		// This runs outside the active block, so pairs armed earlier can still explode while
		// inactive, and a Mines result can arrive during a recast.
		if ( ( UpdateBombPairs() == true ) || ( Cheats.CheckMines() == true ) )
		{
			gameOver = GameOverReason.Mines;
		}
		
		UpdateRecasts();
		
		if( bActive == true && gameOver == GameOverReason.None )
		{
			getPlayersMove();
			removeGems();
		}
		removeDeadGems();
		addFreshGems();
		resetPlayersMoves();
		findMoves();
		
		// Disable hints while Reset Board in progress (there will be no gems or valid tiles)
		if ( ( bActive == true ) &&
			 ( m_bResettingBoard == false ) )
		{
			showHint();
		}
		else
		{
			hideHint();
		}
		
		if ( hudScript.m_Tutorial.IsShowingTutorial() == true )
		{
			m_fTimeSinceTutorialShown = 0.0f;
		}
		else
		{
			m_fTimeSinceTutorialShown += Time.deltaTime;
		}
		
		UpdatePlatforms();
		updateStars();
		
		// Counts down the window in which the next match continues the rising match-sound
		// sequence.
		if ( m_fMatchTimer > 0.0f )
		{
			m_fMatchTimer -= Time.deltaTime;
		}
	}
	
	// the difference is if it was swapped very recently with another gem
	// if so and not valid at the end of the move then the gem should swap back
	private void getPlayersMove()
	{
		// A press shifts the previous press into slot 1 and records the new start. A release
		// counts as a swipe when start and end lie over different cells, and asks for a swap if
		// the tutorial allows one. Holding the button only moves the end point. The bot instead
		// swaps a random listed fish toward its hint every botDelay seconds.
		bool swapCells = false;
		
		if( !botPlayer )
		{
			if( Input.GetMouseButtonDown( 0 ) == true )
			{
				// Keeps the previous tap so that a second tap can pair with it in SwapCells.
				tapValid1 = tapValid0;
				tapStart1 = tapStart0;
				tapIsSwipe1 = tapIsSwipe0;
				if ( m_bMouseDown == false )
				{
					SoundUtil.PlaySFX( m_Sounds.m_SelectedFish );
				}
				m_bMouseDown = true;
				
				tapStart0 = Input.mousePosition;
				tapEnd0 = tapStart0;
				tapCell = getCell( tapStart0 );
				
				if( cursor != null )
				{
					CellScript cellScript = getCell( tapStart0 );
                    // The cursor appears only when no earlier tap is waiting for a partner.
                    if( cellScript != null && !tapValid0)
                    {
						cursor.SetActiveRecursively( true );
						cursor.transform.position = cellScript.transform.position;
					}
				}
			}
			else if( Input.GetMouseButtonUp( 0 ) == true )
			{
				if ( m_bMouseDown == true )
				{
					CellScript cellEnd 		= getCell(tapStart0);
					CellScript cellEndDelta 	= getCell(tapEnd0);

					tapIsSwipe0 = ( cellEnd != cellEndDelta ) ? true : false;
					tapValid0 = ( cellEnd != null ) ? true : false;
					
					if ( IsTutorialAllowingSwaps( cellEnd, cellEndDelta ) == true )
					{
						swapCells = true;
					}
				}
				
				m_bMouseDown = false;
			}
			else if ( Input.GetMouseButton( 0 ) == true )
			{
				tapEnd0 = Input.mousePosition;
			}
            else
            {
				m_bMouseDown = false;
            }
		}
		else if( botPlayer )
		{
			if(validMoves.Count > 0 && botTimer <= 0)
			{
				int moveIndex = UnityEngine.Random.Range( 0, validMoves.Count );
				
				CellScript curCell = validMoves[ moveIndex ];
				CellScript otherCell = getAdjacentCell( curCell, curCell.hint );
				
				SwapCells( curCell, otherCell );
				
				botTimer = botDelay; 
			}
			else
			{
				botTimer -= Time.deltaTime;
			}
		}
		
		if ( swapCells == true )
		{
			SwapCells();
		}
	}
	
	/// <summary>
	/// UserMoved flags and swappedCells are kept while a gem is still animating, so the match pass
	/// after a swap can still tell moved gems apart; they are dropped once the gem settles.
	/// </summary>
	private void resetPlayersMoves()
	{
		foreach( CellScript cell in cells )
		{
			if( cell.gem != null && !cell.gem.isAnimating() )
			{
				cell.gem.UserMoved = false;
			}
		}
		
		for( int i = 0; i < 2; ++i )
		{
			if( swappedCells[i] != null && swappedCells[i].gem != null && !swappedCells[i].gem.isAnimating() )
			{
				swappedCells[i] = null;
			}
		}
	}
	
	/// <summary>
	/// Counts nextHelp down only on frames where the move scan is complete and nothing fell; on any
	/// other frame the countdown restarts. When it runs out, a random fish move is shown, or a
	/// gadget if there is no fish move. A hint whose cell no longer offers a move is hidden and a
	/// rescan requested. In MiamiKeys from level 3, the hint tutorial fires after a hint has shown
	/// for over 5 seconds.
	/// </summary>
	private void showHint()
	{
		if ( ( bFindMovesFinished == true ) &&
			 ( m_bGemMovementThisFrame == false ) )
		{
			nextHelp -= Time.deltaTime;
			
			if( nextHelp < 0 && !bHintVisible )
			{
				if( validMoves.Count > 0 )
				{						
					CellScript cellScriptA = validMoves[ UnityEngine.Random.Range( 0, validMoves.Count ) ];
					
					showHint( cellScriptA );
				}
				else if( validMovesSpecial.Count > 0 )
				{
					CellScript cellScriptB = validMovesSpecial[ UnityEngine.Random.Range( 0, validMovesSpecial.Count ) ];
					
					showHint( cellScriptB );
				}
			}
			else if ( ( m_HintCell != null ) &&
					  ( IsHintCellValid( m_HintCell ) == false ) )
			{
				hideHint();
				bResetValidMoves = true;
			}
		}
		else
		{
			nextHelp = helpTime;
			hideHint();
		}
		
		if ( ( bHintVisible == true ) &&
			 ( hudScript.m_Tutorial.IsShowingTutorial() == false ) )
		{
			m_fHintShownTime += Time.deltaTime;
			
			if ( ( Settings.Location == Settings.Locations.MiamiKeys ) &&
				 ( Settings.Level >= 3 ) && 
				 ( m_fHintShownTime > 5.0f ) && 
				 ( m_HintCell != null ) )
			{
				Tutorial( TutorialHud.eTutorialID.Tut00a_BubblesHintAtAMatch, m_HintCell );
			}
		}
		else
		{
			m_fHintShownTime = 0.0f;
		}
	}
	
	/// <summary>
	/// The effect keeps its own z and takes the cell's x and y. It is moved only when it isn't
	/// already showing.
	/// </summary>
	void showHint( CellScript cell )
	{
		if( hintEffect != null && !hintEffect.gameObject.active )
		{
			Vector3 newPos = cell.transform.position;
			newPos.z = hintEffect.gameObject.transform.position.z;
			hintEffect.transform.position = newPos;
			hintEffect.ClearParticles();
			hintEffect.gameObject.SetActiveRecursively(true);
		}
		
		bHintVisible = true;
		m_HintCell = cell;
	}
	
	/// <summary>
	/// Hiding the hint also restarts the countdown to the next one.
	/// </summary>
	void hideHint()
	{
		if( hintEffect != null && hintEffect.gameObject.active )
		{
			hintEffect.gameObject.SetActiveRecursively(false);
		}
		
		bHintVisible = false;
		m_HintCell = null;
		
		nextHelp = helpTime;
	}
	
	/// <summary>
	/// Tries the gesture at nine sample points, the press point shifted by 0 or ±20 screen pixels
	/// on each axis, and stops at the first swap that succeeds; this tolerates presses near cell
	/// edges. A swipe pairs the sampled cell with its neighbour in the drag direction. Two taps
	/// pair samples around both press points using the same offset. Both tap slots are cleared
	/// afterwards.
	/// </summary>
	void SwapCells()
	{
		float swipeFactor = 20.0f;
		float[] offset = new float[3] { 0.0f, -swipeFactor, swipeFactor }; 
		
		bool swapSuccess = false;
		
		if( tapValid0 && tapIsSwipe0 )
		{
			Vector3 delta = tapEnd0 - tapStart0;
			
			for( int i = 0;i < 3 && !swapSuccess;i ++ )
			{
				for( int j = 0;j < 3 && !swapSuccess;j ++ )
				{
					float x0 = tapStart0.x + offset[ j ];
					float y0 = tapStart0.y + offset[ i ];
			
					CellScript cell0 = getCell( x0, y0 );
					CellScript cell1 = getAdjacentCell( cell0, delta );
					swapSuccess = SwapCells( cell0, cell1 );
				}
			}
			
			if( !swapSuccess )
			{
				CellScript cellScript = getCell( tapStart0 );
				CellScript adjacentCell = getAdjacentCell( cellScript, delta );
				invalidSwap( cellScript, adjacentCell );
			}
			else
			{
				validSwap();
			}
			
			tapValid0 = tapValid1 = false;
			if( cursor != null )
			{
				cursor.SetActiveRecursively( false );
			}
		}
		else if( tapValid0 && tapValid1 && !tapIsSwipe0 && !tapIsSwipe1 )
		{
			for( int i = 0;i < 3 && !swapSuccess;i ++ )
			{
				for( int j = 0; j < 3 && !swapSuccess; j ++ )
				{
					float x0 = tapStart0.x + offset[ j ];
					float y0 = tapStart0.y + offset[ i ];
					
					float x1 = tapStart1.x + offset[ j ];
					float y1 = tapStart1.y + offset[ i ];
		
					CellScript cell0 = getCell( x0, y0 );
					CellScript cell1 = getCell( x1, y1 );
					
					swapSuccess = SwapCells(cell0, cell1);
				}
			}
			
			if( !swapSuccess )
			{
				CellScript cellScript0 = getCell( tapStart0 );
				CellScript cellScript1 = getCell( tapStart1 );
				invalidSwap( cellScript0, cellScript1 );
			}
			else
			{
				validSwap();
			}
			
			tapValid0 = tapValid1 = false;
			if( cursor != null )
			{
				cursor.SetActiveRecursively( false );
			}
		}
	}
	
	/// <summary>
	/// Calling swapGem twice sends both gems out and back while leaving each in its original cell,
	/// which shows the rejected move. It also resets the run of successful swaps.
	/// </summary>
	private void invalidSwap( CellScript cell0, CellScript cell1 )
	{
		SoundUtil.PlaySFX( m_Sounds.m_UnsuccesfulSwap );
		
		if(canSwapCells( cell0, cell1 ))
		{
			swapGem( cell0, cell1 );
			swapGem( cell0, cell1 );
		}
		
		numSuccesiveSwaps = 0;
	}
	
	/// <summary>
	/// Restarts the hint countdown and forces a fresh move scan, because the board is about to
	/// change.
	/// </summary>
	void validSwap()
	{
		SoundUtil.PlaySFX( m_Sounds.m_SuccesfulSwap );
		
		numSuccesiveSwaps ++;
		nextHelp = helpTime;
		bResetValidMoves = true;
		m_bNoMovesLeft = false;
	}
	
	/// <summary>
	/// Returns true if the swap was successful
	/// </summary>
	private bool SwapCells( CellScript cell0, CellScript cell1 )
	{
		// A swap is accepted when it makes a match, or when a hyper gem meets a normal fish or a
		// bomb. The cells are recorded in swappedCells and their gems flagged UserMoved for the
		// match pass.
		if ( canSwapCells( cell0, cell1 ) )
		{
			if ( ( cell0.gem != null ) &&
				 ( cell1.gem != null ) )
			{
				if( testSwap( cell0, cell1 ) ||
					( cell0.gem.isHyperGem() && ( cell1.gem.isGem() || cell1.gem.isBomb() ) ) ||
					( cell1.gem.isHyperGem() && ( cell0.gem.isGem() || cell0.gem.isBomb() ) ) )
				{
					swapGem( cell0, cell1 );
					
					if ( cell0.gem != null )
					{
						cell0.gem.UserMoved = true;
					}
					
					if ( cell1.gem != null )
					{
						cell1.gem.UserMoved = true;
					}
					
					swappedCells[0] = cell0;
					swappedCells[1] = cell1;
					
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Test if two cells can be swapped
	/// </summary>
	/// <returns>
	/// true if the swap is allowed, false otherwise
	/// </returns>
	private bool canSwapCells( CellScript cell0, CellScript cell1)
	{
		if( cell0 == null || cell1 == null )
		{
			return false;
		}
		
		if( cell0 == cell1 )
		{
			return false;
		}
		
		if ( ( ( cell0.gem != null ) && ( cell0.gem.isRock() == true ) ) ||
			 ( ( cell1.gem != null ) && ( cell1.gem.isRock() == true ) ) )
		{
			return false;
		}
		
		
		if ( ( ( cell0.gem != null ) && ( cell0.gem.isAnimating() == true) ) ||
			 ( ( cell1.gem != null ) && ( cell1.gem.isAnimating() == true ) ) )
		{
			return false;
		}
		
		// Check that x and y differ by not more than one and not both against a shared edge
		int deltaX = Mathf.Abs( cell0.x - cell1.x );
		int deltaY = Mathf.Abs( cell0.y - cell1.y );
		
		if ( ( deltaX > 1 ) ||
			 ( deltaY > 1 ) )
		{
			return false;
		}
		
		if ( ( deltaX == 1 ) &&
			 ( deltaY == 1 ) )
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns the cell next to cell0 in the direction of the hint
	/// </summary>
	/// <returns>
	/// cellScript
	/// </returns>
	
	CellScript getAdjacentCell(CellScript cell0, CellScript.MoveHint hint)
	{
		Vector3 delta = new Vector3(0,0,0);
		
		if( hint == CellScript.MoveHint.left )
		{
			delta.x = -1.0f;
		}
		if( hint == CellScript.MoveHint.right )
		{
			delta.x = 1.0f;
		}
		if( hint == CellScript.MoveHint.down )
		{
			delta.y = -1.0f;
		}
		if( hint == CellScript.MoveHint.up )
		{
			delta.y = 1.0f;
		}
		
		return getAdjacentCell( cell0, delta );
	}

	/// <summary>
	/// The larger axis of the drag wins and ties go vertical. A drag of (30, -50) picks the cell
	/// below, and so does (50, -50).
	/// </summary>
	CellScript getAdjacentCell(CellScript cell0, Vector3 vDelta)
	{	
		if( cell0 != null )
		{	
			int iDeltaX = 0;
			int iDeltaY = 0;
			if( Mathf.Abs( vDelta.x ) > Mathf.Abs( vDelta.y ) )
			{
				iDeltaX = ( vDelta.x < 0 ) ? -1 : 1;
				iDeltaY = 0;
			}
			else
			{
				iDeltaX = 0;
				iDeltaY = ( vDelta.y < 0 ) ? -1 : 1;
			}
			
			return getCell( cell0.x + iDeltaX, cell0.y + iDeltaY );
		}
		return null;
	}
	
	/// <summary>
	/// Reuses the curPos field so no new vector is created per call.
	/// </summary>
	private CellScript getCell(float x, float y)
	{
		curPos.x = x;
		curPos.y = y;
		return getCell(  curPos );
	}
	
	// Cast a ray in from the camera to test which cell has been clicked.
	CellScript getCell( Vector3 pos)
	{
		CellScript cellScript = null;
		Vector3 v;
		RaycastHit hit;
		
		pos.z = -gameCamera.transform.position.z;
		v = gameCamera.ScreenToWorldPoint(pos);	
		v -= gameCamera.transform.position;
		v.Normalize();

		if (Physics.Raycast (gameCamera.transform.position, v, out hit)) 
		{
    		cellScript = hit.collider.gameObject.GetComponent<CellScript>();
		} 
		
		return cellScript;
	}
	
	/// <summary>
	/// Returns null off the grid, which lets the neighbour scans call it with out-of-range
	/// coordinates.
	/// </summary>
	public CellScript getCell( int x, int y )
	{
		if( x < 0 || y < 0 || x >= gridSize || y >= gridSize )
		{
			return null;
		}
		
		return cells[x + y * gridSize];
	}
	
	public CellScript  GetCellForGem( GemScript gem )
	{
		if ( gem != null )
		{
			int numCells = cells.Length;
			for ( int i = 0; i < numCells; ++i )
			{
				CellScript cellScript = cells[i];
				if ( cellScript.gem == gem )
				{
					return cellScript;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Exchanges only the cell references, with no animation, and puts them back before returning.
	/// </summary>
	bool testSwap( CellScript posA, CellScript posB )
	{
		bool erg = false;
		GemScript gem0Swap = posA.gem;
		posA.gem = posB.gem;
		posB.gem = gem0Swap;
			
		erg = ( rowOfThree( posA) )||( rowOfThree( posB ) );
			
		gem0Swap = posA.gem;
		posA.gem = posB.gem;
		posB.gem = gem0Swap;
		
		return erg;
	}
	
	void swapGem(CellScript posA, CellScript posB)
	{
		swapGem(posA, posB, false);
	}
	
	/// <summary>
	/// Starts each gem moving toward the other cell's position, then swaps the references, so each
	/// cell owns its new gem at once while the move plays.
	/// </summary>
	void swapGem(CellScript posA, CellScript posB, bool bQuiet)
	{
		if( posA.gem != null )
		{
			posA.gem.moveTo( posB.transform.position );
		}
		if( posB.gem != null )
		{
			posB.gem.moveTo( posA.transform.position );
		}
		GemScript gem0Swap = posA.gem;
		posA.gem = posB.gem;
		posB.gem = gem0Swap;
		
		if( sfxScript != null )
		{
			sfxScript.playSwap();
		}
	}
	
	// returns true if the given cell is part of a row of three, false if not
	bool rowOfThree(CellScript cell)
	{
        int x = cell.x;
		int y = cell.y;
		
		int leftBorder = x - 2 < 0 ? 0 : x - 2;
		int rightBorder = x + 2 >= gridSize ? gridSize - 1 : x + 2;
		int upBorder = y - 2 < 0 ? 0 : y - 2;
		int downBorder = y + 2 >= gridSize ? gridSize - 1 : y + 2;
        
		int numMatched;
		
		numMatched = 0;
		CellScript testCell;
		for( int i = leftBorder; i <= rightBorder; ++i )
		{
			testCell = getCell( i, y );
			if( testCell.gem != null && testCell.gem.gemType == cell.gem.gemType &&
				( !testCell.gem.isAnimating() || testCell == cell ) )
			{
				numMatched ++;
				
				if( numMatched == 3 )
				{
					return true;
				}
			}
			else
			{
				numMatched = 0;
			}
		}
		
		numMatched = 0;
		for( int i = upBorder; i <= downBorder; ++i )
		{
			testCell = getCell( x, i );
			if( testCell.gem != null && testCell.gem.gemType == cell.gem.gemType &&
				( !testCell.gem.isAnimating() || testCell == cell ) )
			{
				numMatched ++;
				
				if( numMatched == 3 )
				{
					return true;
				}
			}
			else
			{
				numMatched = 0;
			}
		}
		
		return false;
	}

	/// <summary>
	/// The match pipeline for one active frame: refresh cell validity, collect runs, build the
	/// removal list, add a tapped gadget, fire a hyper swap, set off gadgets and bombs in the list,
	/// award new gadgets, then mark whatever remains for removal.
	/// </summary>
	void removeGems()
	{
        findValidCells();
		findGemsInRows();
		addRowGemsToRemoveList();
		findTappedSpecialGems();
		processHyperGems();
        processCurrentSpecialGems();
        
		findNewSpecialGems();
		
		int removalGemCount = rowRemovalGems.Count;
        
        if ( ( removalGemCount > 0 ) &&
        	 ( GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off ) )
		{
			// A match more than m_MaxMatchTime after the last one restarts the sequence. Otherwise
			// each match plays the next sound, and the last sound repeats once the list runs out.
			if ( m_fMatchTimer <= 0.0f )
			{
				m_fMatchTimer = 0.0f;
				m_nMatchIndex = 0;
			}

			if ( ( m_Sounds.m_MatchSounds != null ) &&
				 ( m_Sounds.m_MatchSounds.Length > 0 ) )
			{
				SoundUtil.PlaySFX( m_Sounds.m_MatchSounds[ Mathf.Min( m_nMatchIndex++, m_Sounds.m_MatchSounds.Length - 1) ] );
			}
			SoundUtil.PlaySFX( m_Sounds.m_Bubble );
			
			m_fMatchTimer = m_Sounds.m_MaxMatchTime;
		}
		
		for( int i = 0; i < removalGemCount; ++i )
		{
			CellScript cell = (CellScript)rowRemovalGems[i];
			GemScript gem = cell.gem;
			if( gem != null && !gem.isToRemove() )
			{
				setToRemoveGem( cell );
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the run data from scratch. A per-cell type snapshot treats empty and dead cells as
	/// Unknown, which breaks runs. Horizontal lines are scanned left to right and vertical lines
	/// bottom to top. A cell extends the current run when CanMatchWith accepts it; otherwise
	/// addGemToRemove closes the run and a new one starts there. A run that begins on a special gem
	/// takes the type of the first normal fish after it.
	/// </summary>
	void findGemsInRows()
	{
		rowType = -1;
		rowLength = 0;
		rowCount = 0;
     	rowRemovalGems.Clear();
        
		GemType[] gemTypes = m_GemTypes;
		GemType gemType = GemType.Unknown;
		
		CellScript cell;
		
		for( int i = 0; i < cells.Length; ++i )
		{
			cell = cells[i];
			cell.rowLength = 0;
			cell.rowCount = 0;
			gemTypes[i] = ( ( cell.gem != null ) && ( cell.gem.isDead() == false ) ) ? cell.gem.gemType : GemType.Unknown;
		}
		
		// find rows
		
		int rowIndex = 0;
		
		// rowIndex walks the flat array in order, so the outer loop picks a horizontal line and
		// the inner loop steps along it.
		for( int x = 0; x < gridSize; ++x )
		{
			for ( int y = 0; y < gridSize; ++y )
			{
				cell = cells[rowIndex];
				
				gemType = gemTypes[rowIndex];
				
				if ( ( gemType == GemType.Unknown ) ||
					  ( GemScript.CanMatchWith( (GemType)rowType, gemType, false ) == false ) ||
					  ( rowType == -1 ) )
				{
					addGemToRemove();
	
				if( gemType != GemType.Unknown )
				{
						rowType = ( int )gemType;
	
						rowOfGems[ rowLength ] = cell;
						rowLength ++;
				}
				}
				else
				{
					if ( ( rowType >= (int)GemType.SpecialGem ) &&
						 ( gemType < GemType.SpecialGem ) )
					{
						rowType = (int)gemType;
					}
					
					rowOfGems[ rowLength ] = cell;
					rowLength ++;
				}
				
				++rowIndex;
			}
			
			// Closes a run that reaches the end of the line.
			addGemToRemove();
		}
		
		// find columns
		
		int xIndex;
		// xIndex starts at column y and steps by gridSize, climbing one vertical line.
		for(  int y = 0; y < gridSize; ++y )
		{
			xIndex = y;
			for( int x = 0; x < gridSize; ++x )
			{
				cell = cells[xIndex];
				
				gemType = gemTypes[xIndex];
				
				if ( ( gemType == GemType.Unknown ) ||
					 ( GemScript.CanMatchWith( (GemType)rowType, gemType, false ) == false ) ||
					 ( rowType == -1 ) )
				{
					addGemToRemove();

					if( gemType != GemType.Unknown )
					{
						rowType = ( int )gemType;

						rowOfGems[ rowLength ] = cell;
						rowLength ++;
					}
				}
				else
				{
					if ( ( rowType >= (int)GemType.SpecialGem ) &&
						 ( gemType < GemType.SpecialGem ) )
					{
						rowType = (int)gemType;
					}
					
					rowOfGems[ rowLength ] = cell;
					rowLength ++;
				}
				
				xIndex += gridSize;
			}
			
			addGemToRemove();
		}
		
		if( rowCount > 0 )
		{
			if( sfxScript != null )
			{
				sfxScript.playCatch();
			}
		}
		
		// clearing matches left over of length 2, cleaning up the clear rules for this game
		// if you want to exploite matches of 3 or 5 exceting row and columns for minor combos
		// remove or modify this part of the code
		
		if( rowRemovalGems.Count > 0 && rowRemovalGems.Count < 3 )
		{
			rowRemovalGems.Clear();
		}
		
	}
	
	/// <summary>
	/// Adds a valid special gem's cell when two adjacent valid normal fish of the same type sit
	/// beside it: both on one side within two cells, or one on each side. The row is tested first,
	/// then the column.
	/// </summary>
	void findSpecialGemsInRows()
	{
		foreach ( CellScript cellScript in cells )
		{
			if ( cellScript.isValid == true )
			{
				if ( cellScript.gem.isSpecial() == true )
				{
					int x = cellScript.x;
					int y = cellScript.y;
					bool bFound = false;
					hCell[0] = getCell( x - 2, y );
					hCell[1] = getCell( x - 1, y );
					hCell[2] = getCell( x + 1, y );
					hCell[3] = getCell( x + 2, y );
					for ( int test = 0; ( test < 2 ) && ( bFound == false ); ++test )
					{
						for ( int i = 0; i < 3; ++i )
						{
							if ( ( hCell[i] != null ) &&
								( hCell[i + 1] != null ) &&
								( hCell[i].isValid == true ) &&
								( hCell[i + 1].isValid == true ) &&
								( hCell[i].gem.isSpecial() == false ) && 
								( hCell[i].gem.gemType == hCell[i + 1].gem.gemType ) )
							{
								rowRemovalGems.Add( cellScript );
								
								bFound = true;
								break;
							}
						}

						hCell[0] = getCell( x, y - 2 );
						hCell[1] = getCell( x, y - 1 );
						hCell[2] = getCell( x, y + 1 );
						hCell[3] = getCell( x, y + 2 );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A press on a settled gadget other than a hyper gem fires it directly by putting its cell in
	/// the removal list. tapCell is cleared every frame, so one press fires once.
	/// </summary>
	void findTappedSpecialGems()
	{
		if( tapCell != null )
		{
			if( tapCell.isValid && tapCell.gem != null )
			{
				if ( ( tapCell.gem.isSpecial() == true ) &&
					 ( tapCell.gem.isHyperGem() == false ) )
				{
					rowRemovalGems.Add( tapCell );
	
					itemPalette.GadgetUsed();
					
					TutorialAction( TutorialHud.eActionToClose.GadgetActivated );
				}
			}
			
			tapCell = null;
		}
	}
	
	/// <summary>
	/// Builds a bit grid of where bombs currently are on screen, padded by two empty rows and
	/// columns on every side so the neighbour masks need no bounds checks: a bomb at (row, col)
	/// sets bit col + 2 of bitCol[row + 2]. Each bomb then gets a warning state, and a pair is
	/// armed with any bomb directly beside or above it.
	/// </summary>
	private bool checkForTwoBombs()
	{
		const int numBombRows = gridSize;
		const int numRowsToCheck = numBombRows + 4;
		uint[] bitCol = new uint[numRowsToCheck];
		
		Vector3 grid_half = new Vector3( x_spacing * gridSize * 0.5f, y_spacing * gridSize * 0.5f, 0.0f );
		Vector3 cur_position = transform.position - grid_half;

		float oneOverXSpacing = 1.0f / x_spacing;
		float oneOverYSpacing = 1.0f / y_spacing;
		
		System.Array.Clear( m_CellForBombPos, 0, m_CellForBombPos.Length );
		
		CellScript cellScript;
		GemScript gemScript;
		Vector3 cellPos;
		
		const int numCells = gridSize * gridSize;
		for ( int cellIndex = 0; cellIndex < numCells; ++cellIndex )
		{				
			cellScript = cells[cellIndex];
			gemScript = cellScript.gem;
			
			if ( ( gemScript != null ) && gemScript.isBomb() && !gemScript.isDead() )
			{
				cellPos = cellScript.gem.transform.position;
			
				// The origin here is half a spacing further out than createGrid's cell centres, so
				// a bomb on a centre maps to index + 0.5 and truncates to its own slot. Example:
				// spacing 1, column 3 centre at -0.5, origin at -4, giving 3.5 and then 3. A
				// falling bomb counts at the slot it is passing through.
				int bitColIndex = (int)( ( cellPos.x - cur_position.x ) * oneOverXSpacing );
				int bitRowIndex = (int)( ( cellPos.y - cur_position.y ) * oneOverYSpacing );
				
				if ( ( bitColIndex >= 0 ) && ( bitColIndex < gridSize ) &&
					 ( bitRowIndex >= 0 ) && ( bitRowIndex < gridSize ) )
				{
					bitCol[bitRowIndex + 2] |= (uint)1 << ( bitColIndex + 2 );
					m_CellForBombPos[ bitRowIndex * gridSize + bitColIndex ] = cellScript;
				}
			}
		}
		
		int nMaxWarning = 0;
		int[] warningCounts = new int[3];
		
		int cellPosFlat = 0;
		for ( int row = 0; row < numBombRows; ++row )
		{
			// In this loop bitCol[row + 2] is the bomb's own row, [row + 1] and [row + 3] are the
			// rows below and above, and [row] and [row + 4] are two rows away. Mask 4 << col is
			// the bomb's column, 10 << col the columns one to each side, and 17 << col the columns
			// two to each side.
			uint bomb_row = bitCol[row];
			uint bomb_row_adj_up = bitCol[row + 2];
			uint bomb_row_adj_down = bitCol[row + 3];
			
			uint bomb_row_dist2 = bomb_row | bitCol[row + 4];
			uint bomb_row_adj = bitCol[row + 1] | bomb_row_adj_down;
			
			for ( int col = 0; col < gridSize; ++col )
			{
				if ( ( bomb_row_adj_up & (uint)(4 << col) ) != 0 )
				{
					// Danger means another bomb two cells away in a straight line, or touching
					// diagonally. Detonate means another bomb directly left, right, above or
					// below.
					uint dangerBitRow = bomb_row_dist2 & (uint)(4 << col) | 
										bomb_row_adj & (uint)(10 << col) |
										bomb_row_adj_up & (uint)(17 << col);

					uint detonateBitRow = bomb_row_adj & (uint)(4 << col) | 
										  bomb_row_adj_up & (uint)(10 << col);
					
					CellScript bombOne = m_CellForBombPos[cellPosFlat];
					
					BombWarning.eWarningState warningState = BombWarning.eWarningState.Safe;
					if ( detonateBitRow != 0 )
					{
						warningState = BombWarning.eWarningState.Detonate;
					}
					else if ( dangerBitRow != 0 )
					{
						warningState = BombWarning.eWarningState.Danger;
					}
					
					bombOne.gem.m_BombWarning.WarningState = warningState;
					
					// warningCounts is indexed by the state's numeric value. The sound uses the
					// highest value seen and how many bombs share it.
					nMaxWarning = Mathf.Max( nMaxWarning, (int)warningState );
					++warningCounts[(int)warningState];
					
					if ( detonateBitRow != 0 )
					{
						// A pair is formed with the neighbour to the right, or failing that with
						// the one above. Left and lower neighbours form the same pair when their
						// own bomb is scanned. Both bombs must be settled.
						if ( ( bomb_row_adj_up & ( (uint)(8 << col) ) ) != 0 )
						{
							CellScript bombTwo = m_CellForBombPos[cellPosFlat + 1];
							
							if ( ( bombOne.gem != null ) &&
								( bombOne.gem.isBomb() == true ) && ( bombOne.gem.isAnimating() == false ) &&
								( bombTwo.gem != null ) &&
								( bombTwo.gem.isBomb() == true ) && ( bombTwo.gem.isAnimating() == false ) )
							{
								 AddBombPair( bombOne, bombTwo );
							}
						}
						else
						{
							// Test against bottom bomb
							if ( ( bomb_row_adj_down & ( (uint)(4 << col) ) ) != 0 )
							{
								CellScript bombTwo = m_CellForBombPos[cellPosFlat + gridSize];
								
								if ( ( bombOne.gem != null ) &&
									( bombOne.gem.isBomb() == true ) && ( bombOne.gem.isAnimating() == false ) &&
									( bombTwo.gem != null ) &&
									( bombTwo.gem.isBomb() == true ) && ( bombTwo.gem.isAnimating() == false ) )
								{
									 AddBombPair( bombOne, bombTwo );
								}
							}
						}
					}
				}
				
				++cellPosFlat;
			}
		}
		
		m_BombWarningSounds.UpdateWarningSound( (BombWarning.eWarningState)nMaxWarning, warningCounts[nMaxWarning] );
		
		return false;
	}
	
	/// <summary>
	/// Sixteen pair slots are created once and cleared at the start of each day.
	/// </summary>
	private void InitBombPairs()
	{
		if ( m_BombPairs == null )
		{
			m_BombPairs = new BombPair[16];
		}
		
		int numPairs = m_BombPairs.Length;
		for ( int i = 0; i < numPairs; ++i )
		{
			if ( m_BombPairs[i] == null )
			{
				m_BombPairs[i] = new BombPair();
			}
			
			m_BombPairs[i].Clear();
		}
	}
	
	/// <summary>
	/// Ignores a pair that is already armed, in either order. Otherwise it arms the first free slot
	/// with m_BombExplodeAfterTime. When all 16 slots are busy, the pair isn't armed.
	/// </summary>
	private void AddBombPair( CellScript cell0, CellScript cell1 )
	{
		int index = -1;
		int numPairs = m_BombPairs.Length;
		for ( int testIndex = 0; testIndex < numPairs; ++testIndex )
		{
			BombPair bombPair = m_BombPairs[testIndex];
			if ( bombPair.IsInUse() == true )
			{
				// Test whether the pair already exists 
				if ( ( ( bombPair.m_Cell0 == cell0 ) && ( bombPair.m_Cell1 == cell1 ) ) ||
					 ( ( bombPair.m_Cell0 == cell1 ) && ( bombPair.m_Cell1 == cell0 ) ) )
				{
					return;
				}
			}
			else if ( index == -1 ) // Track pairs in book keeping table that are free
			{
				index = testIndex;
			}
		}
		
		if ( index != -1 )
		{
			m_BombPairs[index].Init( cell0, cell1, m_BombExplodeAfterTime );
		}
	}
	
	/// <summary>
	/// Removes both bombs of each pair whose timer has run out. Any such explosion makes this
	/// return true, and UpdateGame then ends the day with Mines.
	/// </summary>
	private bool UpdateBombPairs()
	{
		bool bBombExploded = false;
		
		int numPairs = m_BombPairs.Length;
		for ( int testIndex = 0; testIndex < numPairs; ++testIndex )
		{
			BombPair bombPair = m_BombPairs[testIndex];
			if ( bombPair.IsTimeToExplode() == true )
			{
				setToRemoveGem( bombPair.m_Cell0 );
				setToRemoveGem( bombPair.m_Cell1 );
				
				bombPair.Clear();
		
				bBombExploded = true;
			}
		}
		
		return bBombExploded;
	}
	
	
	/// <summary>
	/// Awards gadgets for the runs just found. Pass 0 looks at gems the player moved; pass 1 looks
	/// at gems that were falling. A run of five or more earns a hyper gem, but only for those gems.
	/// A cell on two runs (an L or T shape) earns a lazer on either pass. A player-moved gem in a
	/// run of four earns a power gem. Each award is checked and recorded with key 4, 2 or 1, and
	/// gadgets go to the item palette, not onto the board.
	/// </summary>
	private void findNewSpecialGems()
    {
        specialGems.Clear();

		for ( int swapPass = 0; swapPass < 2; ++swapPass )
		{
			int numRowRemovalGems = rowRemovalGems.Count;
			for( int i = 0; i < numRowRemovalGems; ++i )
			{
				CellScript cellScript = (CellScript)rowRemovalGems[i];
				GemScript gem = cellScript.gem;
				if( gem != null && !gem.isToRemove() )
				{
					bool bValidGem = ( ( swapPass == 0 ) && ( gem.UserMoved == true ) ) ||
									 ( ( swapPass == 1 ) && ( gem.wasAnimating == true ) && (! specialGems.Contains( cellScript ) ) );

					// potentially create a hyper gem
					if ( ( bValidGem == true ) &&
						 ( cellScript.rowLength >= 5 ) )
					{
						if ( cellScript.hasSpecialGemInSameRow( 4 ) == false )
						{
							addItem( cellScript, GemType.Hyper );
							cellScript.setSpecialGemInSameRow( 4 );
						}
					}
					// potentially create a lazer gem
					else if( cellScript.rowCount >= 2 )
					{
						if ( cellScript.hasSpecialGemInSameRow( 2 ) == false )
						{
							addItem( cellScript, GemType.Lazer );
							cellScript.setSpecialGemInSameRow( 2 );
						}
					}
					// potentially create a powergem
					else if( gem.UserMoved )
					{
						if ( cellScript.rowLength >= 4 )
						{
							if ( cellScript.hasSpecialGemInSameRow( 1 ) == false )
							{
								addItem( cellScript, GemType.Power );
								cellScript.setSpecialGemInSameRow( 1 );
							}
						}
					}
				}
			}
		}
		
		int numSpecialGems = specialGems.Count;
		for ( int i = 0; i < numSpecialGems; ++i )
		{
			CellScript cellScript = (CellScript)specialGems[i];
			rowRemovalGems.Remove( cellScript );
		}
	}
	
	/// <summary>
	/// Queues the gadget in the palette at the cell's world position and plays the sound for its
	/// kind; any other type plays the net sound. In MiamiKeys the gadget-earned tutorial is shown
	/// too.
	/// </summary>
	private void addItem( CellScript cell, GemType itemType )
	{
		if( itemPalette != null )
		{
			Vector3 positionWorld = cell.transform.position;
			
			itemPalette.addItem( itemType, positionWorld );

			switch ( itemType )
			{
				case GemType.Hyper:
				{
					SoundUtil.PlaySFX( m_Sounds.m_PowerZapperEarned );
				}
				break;
				
				case GemType.Lazer:
				{
					SoundUtil.PlaySFX( m_Sounds.m_PowerAquaGrapEarned );
				}
				break;
				
				case GemType.Power:
				default:
				{
					SoundUtil.PlaySFX( m_Sounds.m_PowerNetEarned );
				}
				break;
			}
			
			if ( Settings.Location == Settings.Locations.MiamiKeys )
			{
				GameObject contextObj = itemPalette.GetTutorialContextObj( itemType );
				Tutorial( TutorialHud.eTutorialID.Tut01_GadgetEarned, contextObj );
			}
		}
	}
	
	
	/// <summary>
	/// Fires on the first frame the swapped hyper gem and the swapped normal fish or bomb have both
	/// settled, before resetPlayersMoves drops the pair. The hyper gem and every settled cell of
	/// the other gem's type are marked for removal, and a lightning bolt links each hit to the
	/// previous one in grid order.
	/// </summary>
	private void processHyperGems()
	{
		CellScript potentialHypeCell = null;
		CellScript regularGemCell = null;
		
		if ( ( swappedCells[0] != null ) &&
			 ( swappedCells[0].isValid == true ) &&
			 ( swappedCells[0].gem.isHyperGem() == true ) )
		{
			if ( ( swappedCells[1] != null ) &&
				 ( swappedCells[1].isValid == true ) )
			{
				if ( swappedCells[1].gem.isGem() || swappedCells[1].gem.isBomb() )
				{
					potentialHypeCell = swappedCells[0];
					regularGemCell = swappedCells[1];
				}
			}
		}
		else if ( ( swappedCells[1] != null ) &&
				  ( swappedCells[1].isValid == true ) &&
			      ( swappedCells[1].gem.isHyperGem() == true ) &&
				  ( swappedCells[0] != null ) &&
			 	  ( swappedCells[0].isValid == true ) )
		{
			if ( swappedCells[0].gem.isGem() || swappedCells[0].gem.isBomb() )
			{
				potentialHypeCell = swappedCells[1];
				regularGemCell = swappedCells[0];
			}
		}
		
		if ( ( potentialHypeCell != null ) &&
			 ( regularGemCell != null ) )
		{
			itemPalette.GadgetUsed();
			
			SoundUtil.PlaySFX( m_Sounds.m_PowerZapperUsed );
				
			CellScript lastHypeCell = potentialHypeCell;
			setToRemoveGem( potentialHypeCell );
				
			int numCells = cells.Length;
			for ( int i = 0; i < numCells; ++i )
			{
				CellScript cellScript = cells[i];
				
				if ( ( cellScript.isValid == true ) &&
					 ( cellScript.gem.gemType == regularGemCell.gem.gemType ) &&
					 ( cellScript.gem.isToRemove() == false ) )
				{
					fireLightningBolt( lastHypeCell.transform, cellScript.transform, 3 );
					setToRemoveGem( cellScript );
					lastHypeCell = cellScript;
				}
			}
			
			TutorialAction( TutorialHud.eActionToClose.GadgetActivated );
		}
	}
	
	/// <summary>
	/// Only settled cells in the removal list are checked for gadget or bomb effects.
	/// </summary>
	private void processCurrentSpecialGems()
	{
		CellScript cellScript;
		
		int nCellCount = rowRemovalGems.Count;
		for ( int nCur = 0; nCur < nCellCount; ++nCur )
		{
			cellScript = (CellScript)rowRemovalGems[nCur];
			
			if ( cellScript.isValid == true )
			{
				processSpecialGem( cellScript );
			}
		}
	}
	
	/// <summary>
	/// Normal fish fall through without any effect. Bombs are passed on to processBomb.
	/// </summary>
	private void processSpecialGem( CellScript cell )
	{
		GemScript gem = cell.gem;
		if ( gem == null )
		{
			return;
		}
		
        if( gem.isPowerGem() )
        {
			SoundUtil.PlaySFX( m_Sounds.m_PowerNetUsed );
			
			processPowerGem( cell );
		}
        
        else if( gem.isLazerGem() )
        {
			SoundUtil.PlaySFX( m_Sounds.m_PowerAquaGrapUsed );
			
			processLazerGem( cell );
        }
        
        else if( gem.isBomb() )
        {
			processBomb( cell );
		}
	}
	
	/// <summary>
	/// Clears the 3×3 block around the gadget, clipped at the grid edges, and sets off any gadget
	/// or bomb inside it. Here down and up bound the x range and left and right bound the y range.
	/// Example: at (0,7) the block is x 0..1 and y 6..7. Recursion ends because a cell is only
	/// handled while not yet marked. The first idle net animation plays at the gadget's cell.
	/// </summary>
	private void processPowerGem(CellScript cell)
	{
		CellScript powerCell = cell;
		int down = cell.x - 1;
		int up = cell.x + 1;
		
		int left = cell.y - 1;
		int right = cell.y + 1;
		
		if( down < 0 )
		{
			down = 0;
		}
		if( up >= gridSize )
		{
			up = gridSize - 1;
		}
		
		if( left < 0 )
		{
			left = 0;
		}
		if( right >= gridSize )
		{
			right = gridSize - 1;
		}
		
		setToRemoveGem( cell, true );
		
		for( int i = left; i <= right; ++i )
		{
			for( int j = down; j <= up; ++j )
			{
				cell = getCell( j, i );
				if( cell.isValid && !cell.gem.isToRemove() )
				{
					setToRemoveGem( cell, true );
					
					processSpecialGem( cell );
				}
			}
		}

		int numPowerAnims = m_PowerNetAnims.Length;
		for ( int animIndex = 0; animIndex < numPowerAnims; ++animIndex )
		{
			if ( m_PowerNetAnims[animIndex].m_bUsed == false )
			{
				m_PowerNetAnims[animIndex].MakeActive( powerCell );
				break;
			}
		}
	}
	
	/// <summary>
	/// Marks the gadget itself, then measures four arms outward along its row and column. Each arm
	/// ends at the grid edge, or at the first settled bomb, gadget or rock not yet marked, which is
	/// included as the arm's end. Example: gadget at (3,4) with a rock at (1,4) gives left 1; with
	/// no stopper to the right, right is 7. The arm ends go to the first idle aqua-grab animation
	/// together with this script.
	/// </summary>
	private void processLazerGem( CellScript cell )
	{
		setToRemoveGem( cell, true );
		
		CellScript lazerCell = cell;
		int cellX = cell.x;
		int cellY = cell.y;
		
		int left = cellX;
		int right = cellX;
		int up = cellY;
		int down = cellY;
		
		for( int i = cellX - 1; i >= 0; --i )
		{
			cell = getCell( i, cellY );
			GemScript gem = cell.gem;
			left = i;
			
			if( cell.isValid && !cell.gem.isToRemove() && ( gem.isBomb() || gem.isSpecial() || gem.isRock() ) )
			{
				break;
			}
		}
		for( int i = cellX + 1; i < gridSize; ++i )
		{
			cell = getCell( i, cellY );
			GemScript gem = cell.gem;
			right = i;
			
			if( cell.isValid && !cell.gem.isToRemove() && ( gem.isBomb() || gem.isSpecial() || gem.isRock() ) )
			{
				break;
			}
		}
		
		for( int i = cellY - 1; i >= 0; --i )
		{
			cell = getCell( cellX, i );
			GemScript gem = cell.gem;
			
			down = i;
			
			if( cell.isValid && !cell.gem.isToRemove() && ( gem.isBomb() || gem.isSpecial() || gem.isRock() ) )
			{
				break;
			}
		}
		for( int i = cellY + 1; i < gridSize; ++i )
		{
			cell = getCell( cellX, i );
			GemScript gem = cell.gem;
			
			up = i;
			
			if( cell.isValid && !cell.gem.isToRemove() && ( gem.isBomb() || gem.isSpecial() || gem.isRock() ) )
			{
				break;
			}
		}
		
		int numAquaAnims = m_AquaGrabAnims.Length;
		for ( int animIndex = 0; animIndex < numAquaAnims; ++animIndex )
		{
			if ( m_AquaGrabAnims[animIndex].m_bUsed == false )
			{
				CellScript leftCell = getCell( left, cellY );
				CellScript rightCell = getCell( right, cellY );
				CellScript downCell = getCell( cellX, down );
				CellScript upCell = getCell( cellX, up );
				m_AquaGrabAnims[animIndex].MakeActive( this, lazerCell, leftCell, rightCell, downCell, upCell );
				break;
			}
		}
	}
	
	/// <summary>
	/// Public entry point that marks one cell for removal and sets off its gadget or bomb.
	/// </summary>
	public void LazerRemoveGemAndRecurse( CellScript cell )
	{
		setToRemoveGem( cell );
		
		processSpecialGem( cell );
	}
	
	/// <summary>
	/// Clears the clipped 3×3 block around the bomb and sets off any gadget or bomb in it, the same
	/// way the power gem does.
	/// </summary>
	private void processBomb(CellScript cell)
	{
		int left = cell.x - 1;
		int right = cell.x + 1;
		
		int down = cell.y - 1;
		int up = cell.y + 1;
		
		if( left < 0 )
		{
			left = 0;
		}
		if( right >= gridSize )
		{
			right = gridSize - 1;
		}
		
		if( down < 0 )
		{
			down = 0;
		}
		if( up >= gridSize )
		{
			up = gridSize - 1;
		}
		
		
		setToRemoveGem( cell, true );
		for( int i = down; i <= up; ++i )
		{
			for( int j = left; j <= right; ++j )
			{
				cell = getCell( j, i );
				if( cell.isValid && !cell.gem.isToRemove() )
				{
					setToRemoveGem( cell, true );
					
					processSpecialGem( cell );
				}
			}
		}
	}
	
	/// <summary>
	/// Closes the run held in rowOfGems. A run of three or more fills the next GemRow, and each
	/// cell is linked to it through cell.rows, counting how many runs the cell lies on. The run
	/// state resets either way, and rowType -1 forces the next cell to start a new run.
	/// </summary>
	private void addGemToRemove()
	{
			if ( rowLength >= 3 )
			{
				GemRow gemRow = rows[rowCount];
				gemRow.reset();

				for( int i = 0;i < rowLength;i ++ )
				{
					gemRow.addGem( rowOfGems[i] );
				
					rowOfGems[i].rows[ rowOfGems[i].rowCount ] = gemRow;
					rowOfGems[i].rowCount ++;
				}
				
				rowCount ++;
			}
		
		rowType = -1;
		rowLength = 0;
	}
	
	/// <summary>
	/// First invalidates every run that has an empty cell or a moving gem, together with every run
	/// crossing a cell of such a run, so partly settled shapes wait for a later frame. Each
	/// remaining cell is added once (its rowLength is still 0 the first time) and takes the longest
	/// valid run through it, which findNewSpecialGems checks for four and five in a row.
	/// </summary>
	private void addRowGemsToRemoveList()
	{
		int nValidRows = 0;
		
		// Remove anything not valid
		for ( int i = 0; i < rowCount; ++i )
		{
			GemRow gemRow = rows[i];
			
			for ( int j = 0; j < gemRow.rowLength; ++j )
			{
				if ( ( gemRow.cells[j].gem == null ) ||
					 ( gemRow.cells[j].gem.isMoving() == true ) )
				{
					gemRow.isValid = false;
					break;
				}
			}
			
			if ( gemRow.isValid == false )
			{
				for ( int j = 0; j < gemRow.rowLength; ++j )
				{
					CellScript cell = gemRow.cells[j];
					for ( int k = 0; k < cell.rowCount; ++k )
					{
						cell.rows[k].isValid = false;
					}
				}
			}
		}
		Vector3 avgPos = new Vector3();
		for( int i = 0; i < rowCount; ++i )
		{
			GemRow row = rows[i];
			
			if ( row.isValid == true )
			{
				avgPos = Vector3.zero;
				nValidRows ++;
				
				for( int j = 0;j < row.rowLength;j ++ )
				{
					if( row.cells[j].rowLength == 0 )
					{
						rowRemovalGems.Add( row.cells[j] );
					}
					
					if( row.rowLength > row.cells[j].rowLength )
					{
						row.cells[j].rowLength = row.rowLength;
					}
					
					if ( row.cells[j] != null )
					{
						avgPos += row.cells[j].transform.position;
					}
				}
			}
		}
		
		if( nValidRows > 0 )
		{
			if( sfxScript != null )
			{
				sfxScript.playCatch();
			}
		}
		
        if ( rowRemovalGems.Count > 0 &&  rowRemovalGems.Count < 3 )
        {
            rowRemovalGems.Clear();
		}
	}
	
	/// <summary>
	/// Frees gems whose removal has finished. Rock cells become unblocked, the gem goes back to its
	/// pool, and a platform under the cell is told so; it can report a fish type to release, or -1.
	/// The emptied cell may then pull in a neighbouring or waiting platform.
	/// </summary>
	void removeDeadGems()
	{
		foreach( CellScript cell in cells )
		{
			if( cell.gem != null && cell.gem.isRemoved() )
			{
					if( cell.isBlocked )
					{
						cell.isBlocked = false;
					}
					
					cell.gem.makeDeactive();
					cell.gem = null;
					
					if ( cell.Platform != null )
					{
						int nFishTypeIndex;
						cell.Platform.CellDestroyed( cell, out nFishTypeIndex );
						
						if ( nFishTypeIndex != -1 )
						{
							SetFishNoLongerTrapped( nFishTypeIndex );
						}
						
						cell.Platform = null;
					}
					
					if ( cell.gem == null )
					{
						CheckForMovingPlatformEntry( cell );
					}
			}
		}
	}
	
	private void addFreshGems()
	{
		if ( m_bResettingBoard == true )
		{
			return;
		}
		
		addFreshGemsFromTopOneAtATime();
	}
	
	/// <summary>
	/// Per-column countdown before the next gem may be dropped into that column.
	/// </summary>
	float[] columnDelay = new float[gridSize];

	/// <summary>
	/// Each column whose delay has run out is scanned bottom to top. Empty cells count as a gap,
	/// and every gem above a gap moves down by the gap size, staggered by fallDelay per gem. A
	/// blocked cell resets the count, so gems never fall past rocks. Then a single new gem spawns
	/// one spacing above the highest moved gem and drops into the lowest of the top gaps, and the
	/// column waits before adding another.
	/// </summary>
	private void addFreshGemsFromTopOneAtATime()
	{
		int nBombsDropping = 0;
		float fMovementDelay = fallDelay;
		
		for( int col = 0; col < gridSize; ++col )
		{
			
			columnDelay[col] -= Time.deltaTime;
			if( columnDelay[col] < 0 )
			{
				int freeSpaces = 0;
				int animCount = 0;
				// Starts at the top cell's height so that a new gem spawns above the grid even
				// when nothing moved.
				float	topPosY = getCell(col, gridSize-1).transform.position.y;
				float	extraTime = 0.0f;
				
				for( int row = 0; row < gridSize; ++row )
				{
					CellScript topCell = cells[col + row * gridSize];
					if( topCell.gem != null && topCell.gem.isBomb() )
					{
						nBombsDropping ++;
					}
					
					if ( ( topCell.isBlocked == true ) ||
						( topCell.isBlocked2 == true ) )
					{
						freeSpaces = 0;
					}
					else if( topCell.gem == null )
					{
						freeSpaces += 1;
					}
					else if( freeSpaces > 0 )
					{
						float fPosY = topCell.gem.transform.position.y;
						if( topCell.transform.position.y > fPosY )
						{
							fPosY = topCell.transform.position.y;
						}
						// extraTime follows the queued move delays of the highest gem, so the new
						// gem doesn't start falling before that gem.
						if ( fPosY > topPosY )
						{
							topPosY = fPosY;
							extraTime = 0.0f;
							
							List<GemScript.MoveData> moveData = topCell.gem.moves;
							
							foreach ( GemScript.MoveData curMove in moveData )
							{
								extraTime += curMove.fDelay;
							}
						}
					
						CellScript destination = getCell( col, row - freeSpaces );
						
						GemScript curGem = topCell.gem;
						topCell.gem = null;
						destination.gem = curGem;
						
						curGem.moveTo( destination.transform.position, animCount * fMovementDelay );
						
						m_bGemMovementThisFrame = true;
						animCount ++;
					}
				}
				if( freeSpaces > 0 )
				{
					// After the shift, the empty cells are the top freeSpaces rows. With 2 free,
					// the new gem lands in row 6.
					int startRow = gridSize - freeSpaces;
					
					CellScript destinationCell = getCell( col, startRow );
					GemScript newGem = addGem( destinationCell );
					if ( newGem != null )
					{
						Vector3 pos = destinationCell.transform.position;
					
						pos.y = topPosY + y_spacing;

						newGem.transform.position = pos;
						newGem.moveTo( destinationCell.transform.position, animCount * fMovementDelay + extraTime );
						
						m_bGemMovementThisFrame = true;
						
						animCount ++;
					}
					
					if ( extraTime < ( fMovementDelay * 2.0f ) )
					{
						extraTime = fMovementDelay * 2.0f;
					}
					
					// Example: two gems shifted plus one new one (animCount 3), fallDelay 0.05 and
					// extraTime raised to 0.1, so the column waits 0.25 seconds.
					columnDelay[col] = (animCount * fMovementDelay) + extraTime;
				}
			}
		}
	}
	
	/// <summary>
	/// During a recast, drops the queued gadget of each column whose item slot is filled into the
	/// lowest cell of the column's top gap. addGem takes the gadget out of the slot.
	/// </summary>
	private void ResetBoardAddSpecialGemsFromItemSlots()
	{
		if ( itemPalette == null )
		{
			return;
		}
		
		for ( int col = 0; col < gridSize; ++col )
		{
			if ( itemPalette.slots[col].isEmpty() == true )
			{
				continue;
			}
			
			int freeSpaces = 0;
			float	topPosY = getCell(col, gridSize-1).transform.position.y;
			
			for( int row = 0; row < gridSize; ++row )
			{
				CellScript topCell = cells[col + row * gridSize];
				
				if ( ( topCell.isBlocked == true ) ||
					( topCell.isBlocked2 == true ) )
				{
					freeSpaces = 0;
				}
					
				else if( topCell.gem == null )
				{
					freeSpaces += 1;
				}
			}
			
			if( freeSpaces > 0 )
			{
				int startRow = gridSize - freeSpaces;
				
				CellScript destinationCell = getCell( col, startRow );
				GemScript newGem = addGem( destinationCell );
				if ( newGem != null )
				{
					Vector3 pos = destinationCell.transform.position;
					pos.y = topPosY + y_spacing;
					
					newGem.transform.position = pos;
					newGem.moveTo( destinationCell.transform.position );
					
					m_bGemMovementThisFrame = true;
				}
			}
		}
	}
	
	/// <summary>
	/// A cell is valid only when it holds a gem that isn't animating. The match, gadget and move
	/// code relies on this to read cell.gem without a null check. bAllValid goes false only for an
	/// animating gem on a cell without a platform, so platform motion doesn't hold up recasts or
	/// the move scan.
	/// </summary>
	void findValidCells()
	{
		CellScript cell;
		bAllValid = true;
		
		for( int j = 0; j < cells.Length; ++j )
		{
			cell = cells[ j ];
			cell.hint = CellScript.MoveHint.none;
			if( cell.gem != null && !cell.gem.isAnimating() )
			{
				cell.isValid = true;
			}
			else
			{
				cell.isValid = false;
				
				if ( ( cell.gem != null ) && ( cell.Platform == null ) )	// Normal gems
				{
					bAllValid = false;
				}
			}
		}
 	}
	private bool bAllValid = true;

	/// <summary>
	/// Spreads the move search over frames, one grid row per call, so a full scan takes gridSize
	/// frames. The scan restarts from row 0 when a reset was requested, or when the board is still
	/// moving before the scan is complete; a finished scan is kept until bResetValidMoves is set. A
	/// finished scan with both lists empty sets m_bNoMovesLeft, which starts an automatic recast.
	/// </summary>
	void findMoves()
	{
		findValidCells();
		
		if( bAllValid == false && !bFindMovesFinished || bResetValidMoves )
		{
			validMoves.Clear();
			validMovesSpecial.Clear();
			bFindMovesFinished = false;
            bResetValidMoves = false;
            y_pos = 0;
			return;	// for now return here. Better to keep track of valid moves during other game progess so don't have to wait for another update cycle,
					// but for this game speed optimisation not really needed
		
		}
		
		if( !bFindMovesFinished )
		{
			int y = y_pos;

			for( int x = 0; x < gridSize; x ++ )
			{
                CellScript cell = cells[x + y * gridSize];
				if ( ( cell.isValid == true ) &&
					 ( cell.gem.isSpecial() == true ) && 
					 ( IsValidMoveSpecialGem( cell, x, y ) == true ) )
				{
					validMovesSpecial.Add( cell );
				}
				
				CellScript.MoveHint moveHint;
				if ( ( cell.isValid == true ) &&
					 ( cell.gem.isGem() == true ) && 
					 ( IsValidMoveGem( cell, x, y, out moveHint ) == true ) )
				{
					validMoves.Add( cell );
					cell.hint = moveHint;
				}
			}
			
			if ( ++y_pos >= gridSize )
			{
				bFindMovesFinished = true;
				if ( ( validMoves.Count == 0 ) &&
					 ( validMovesSpecial.Count == 0 ) )
				{
					m_bNoMovesLeft = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Repeats the per-cell test from findMoves, so a hint is dropped once the board no longer
	/// supports it.
	/// </summary>
	private bool IsHintCellValid( CellScript cell )
	{
		int x = cell.x;
		int y = cell.y;
		if ( ( cell.isValid == true ) &&
			   ( cell.gem.isSpecial() == true ) && 
				( IsValidMoveSpecialGem( cell, x, y ) == true ) )
		{
			return true;
		}
		
		CellScript.MoveHint moveHint;
		if ( ( cell.isValid == true ) &&
			   ( cell.gem.isGem() == true ) && 
				( IsValidMoveGem( cell, x, y, out moveHint ) == true ) )
		{
			return true;
		}
		
		return false;
	}
		
	/// <summary>
	/// A hyper gem needs a settled normal fish next to it. Any other gadget counts as usable,
	/// because a tap fires it.
	/// </summary>
	private bool IsValidMoveSpecialGem( CellScript cell, int x, int y )
	{
		if ( cell.gem.isHyperGem() == true )
		{
			CellScript cs = getCell( x - 1, y );
			if ( ( cs != null ) && ( cs.isValid == true ) && ( cs.gem.isGem() == true ) )
			{
				return true;
			}
			
			cs = getCell( x + 1, y );
			if ( ( cs != null ) && ( cs.isValid == true ) && ( cs.gem.isGem() == true ) )
			{
				return true;
			}
			
			cs = getCell( x, y - 1 );
			if ( ( cs != null ) && ( cs.isValid == true ) && ( cs.gem.isGem() == true ) )
			{
				return true;
			}
			
			cs = getCell( x, y + 1 );
			if ( ( cs != null ) && ( cs.isValid == true ) && ( cs.gem.isGem() == true ) )
			{
				return true;
			}
		}
		else
		{
			return true;
		}
		
		return false;
	}
    
    // returns true if moving the given cell's gem to a neighbouring cell forms a row of three, with the direction in moveHint
	bool IsValidMoveGem( CellScript cell, int x, int y, out CellScript.MoveHint moveHint )
	{
		// A gem riding a platform is never offered as a move.
		if ( cell.Platform != null )
		{
			moveHint = CellScript.MoveHint.none;
			return false;
		}
		
        // For the destination cell, chkOrder lists the four cells across the move (two on each
        // side), then the two further along it. Consecutive pairs are tested, and the null in slot
        // 4 stops pairs from spanning the cross line and the straight line. Example, moving left
        // to (x-1,y): pairs (y-2,y-1), (y-1,y+1) and (y+1,y+2) in column x-1, then (x-3,x-2) in
        // row y.
        CellScript[] chkOrder = new CellScript[7];
        CellScript cellTest = null;
        CellScript cellLeft = null;
        CellScript cellRight = null;
		
        GemType gemType = cell.gem.gemType;
        
        //test to the left
        cellTest = getCell( x - 1, y );
        // The neighbour must be settled, movable and off any platform to trade places.
        if ( cellTest != null && cellTest.isValid && cellTest.gem.isMoveable() && cellTest.Platform == null )
        {

            chkOrder[0] = getCell( x - 1, y - 2 );
            chkOrder[1] = getCell( x - 1, y - 1 );
            chkOrder[2] = getCell( x - 1, y + 1 );
            chkOrder[3] = getCell( x - 1, y + 2 );
            chkOrder[4] = null;
            chkOrder[5] = getCell( x - 3, y );
            chkOrder[6] = getCell( x - 2, y );                       

            for( int i = 0; i < chkOrder.Length - 1; ++i )
            {
                cellLeft = chkOrder[ i ];
                cellRight = chkOrder[ i + 1 ];
                if( cellLeft != null && cellLeft.isValid && cellLeft.gem.gemType == gemType &&
					cellRight != null && cellRight.isValid && cellRight.gem.gemType == gemType )
                {
					moveHint = CellScript.MoveHint.left;
                    return true;
                }
            }
        }
        
        // right
        cellTest = getCell( x + 1, y );
        if ( cellTest != null && cellTest.isValid && cellTest.gem.isMoveable() && cellTest.Platform == null )
        {

            chkOrder[0] = getCell( x + 1, y - 2 );
            chkOrder[1] = getCell( x + 1, y - 1 );
            chkOrder[2] = getCell( x + 1, y + 1 );
            chkOrder[3] = getCell( x + 1, y + 2 );
            chkOrder[4] = null;
            chkOrder[5] = getCell( x + 3, y );
            chkOrder[6] = getCell( x + 2, y );

            for( int i = 0; i < chkOrder.Length - 1; ++i )
            {
                cellLeft = chkOrder[ i ];
                cellRight = chkOrder[ i + 1 ];
                if( cellLeft != null && cellLeft.isValid && cellLeft.gem.gemType == gemType &&
					cellRight != null && cellRight.isValid && cellRight.gem.gemType == gemType )
                {
					moveHint = CellScript.MoveHint.right;
                    return true;
                }
            }
        }
        
        // up
        cellTest = getCell( x, y + 1 );
        if ( cellTest != null && cellTest.isValid && cellTest.gem.isMoveable() && cellTest.Platform == null )
        {
            chkOrder[0] = getCell( x - 2, y + 1 );
            chkOrder[1] = getCell( x - 1, y + 1 );
            chkOrder[2] = getCell( x + 1, y + 1 );
            chkOrder[3] = getCell( x + 2, y + 1 );
            chkOrder[4] = null;
            chkOrder[5] = getCell( x, y + 3 );
            chkOrder[6] = getCell( x, y + 2 );

            for( int i = 0; i < chkOrder.Length - 1; ++i )
            {
                cellLeft = chkOrder[ i ];
                cellRight = chkOrder[ i + 1 ];
                if( cellLeft != null && cellLeft.isValid && cellLeft.gem.gemType == gemType &&
					cellRight != null && cellRight.isValid && cellRight.gem.gemType == gemType )
                {
					moveHint = CellScript.MoveHint.up;
                    return true;
                }
            }
        }
        
        //down
        cellTest = getCell( x, y - 1 );
        if ( cellTest != null && cellTest.isValid && cellTest.gem.isMoveable() && cellTest.Platform == null )
        {   
            chkOrder[0] = getCell( x - 2, y - 1 );
            chkOrder[1] = getCell( x - 1, y - 1 );
            chkOrder[2] = getCell( x + 1, y - 1 );
            chkOrder[3] = getCell( x + 2, y - 1 );
            chkOrder[4] = null;
            chkOrder[5] = getCell( x, y - 3 );
            chkOrder[6] = getCell( x, y - 2 );

            for( int i = 0; i < chkOrder.Length - 1; ++i )
            {
                cellLeft = chkOrder[ i ];
                cellRight = chkOrder[ i + 1 ];
                if( cellLeft != null && cellLeft.isValid && cellLeft.gem.gemType == gemType &&
					cellRight != null && cellRight.isValid && cellRight.gem.gemType == gemType )
                {
					moveHint = CellScript.MoveHint.down;
                    return true;
                }
            }    
        }
		
		moveHint = CellScript.MoveHint.none;
		return false;
	}
	
	/// <summary>
	/// Returns every gem except rocks to the pool and requests a fresh move scan.
	/// </summary>
	void resetBoard()
	{
		bFindMovesFinished = false;
		bResetValidMoves = true;
		m_bNoMovesLeft = false;
		
		foreach( CellScript cell in cells )
		{
			GemScript gem = cell.gem;
			
				if ( ( gem != null ) && ( gem.isRock() == false ) )
				{
					cell.gem = null;
					if ( gem != null )
					{
						gem.makeDeactive();
					}
				}
		}
	}
	
	/// <summary>
	/// Shows the rock gems that were placed while gems were not being activated, for the intro
	/// animation.
	/// </summary>
	public void ShowRocks()
	{
		for ( int i = 0; i < cells.Length; ++i )
		{
			CellScript cellScript = cells[i];
			if ( cellScript.gem != null )
			{
				GemScript gemScript = cellScript.gem;
				if ( gemScript.gemType == GemType.Rock )
				{
					gemScript.makeActive( true );
				}
			}
		}
	}
	
	/// <summary>
	/// True once no ordinary gem is animating, as last computed by findValidCells.
	/// </summary>
	public bool CanResetBoard()
	{
		return bAllValid;
	}
	
	public bool IsResettingBoard()
	{
		return m_bResettingBoard;
	}
	
	public void EndOfGameHideGems()
	{
		DoResetBoardHideGems( false );
	}
	
	public void ResetBoardHideGems( bool bUserTriggered )
	{
		DoResetBoardHideGems( bUserTriggered );
		
		SoundUtil.PlaySFX( m_Sounds.m_Recast );
	}
	
	/// <summary>
	/// Starts a recast, or the end-of-day clear-out. A recast the player asked for spends one
	/// charge. Live bombs are counted into numBombs so the refill puts the same number back, and
	/// each gadget on the board goes back to the item palette through addItem. Everything except
	/// rocks, trapped fish and platform cells is marked for removal, and m_bResettingBoard stops
	/// refills until ResetBoardShowNewGems.
	/// </summary>
	private void DoResetBoardHideGems( bool bUserTriggered )
	{
		if ( ( bUserTriggered == true ) &&
			 ( m_ResetBoardCount > 0 ) )
		{
			--m_ResetBoardCount;
		}
		
		bFindMovesFinished = false;
		bResetValidMoves = true;
		m_bNoMovesLeft = false;
		
		numBombs = 0;
		foreach( CellScript cell in cells )
		{
			if( cell.gem != null )
			{
				if( cell.gem.isBomb() && !cell.gem.isDead() )
				{
					numBombs ++;
				}
				if( cell.gem.isSpecial() )
				{
					addItem( cell, cell.gem.gemType );
				}
			}
		}
		
		foreach( CellScript cell in cells )
		{
			GemScript gem = cell.gem;
			
			if ( ( gem != null ) &&
				 ( gem.isRock() == false ) &&
				 ( IsTrappedFish( gem ) == false ) &&
				 ( cell.Platform == null ) )
			{
				gem.setToRemove();
			}
		}
		
		m_bResettingBoard = true;
	}
	
	/// <summary>
	/// Second recast step. It frees gems whose removal has finished, then frees the rest of the
	/// same set at once, clearing their cell flags, and drops the saved gadgets back in.
	/// </summary>
	public void ResetBoardRemoveGemsAddSpecial()
	{
		removeDeadGems();
		
		// Remove all Gems / Fish / Special normal Gems
		foreach( CellScript cell in cells )
		{
			GemScript gem = cell.gem;
			
			if ( ( gem != null ) &&
				 ( gem.isRock() == false ) &&
				 ( IsTrappedFish( gem ) == false ) && 
				 ( cell.Platform == null ) )
			{
				gem.makeDeactive();
				cell.gem = null;
				cell.isValid = cell.isBlocked = cell.isBlocked2 = false;
			}
		}
		
		// Add Special Items
		ResetBoardAddSpecialGemsFromItemSlots();
	}
	
	/// <summary>
	/// Final recast step. It fills every empty cell, rerolls matches, puts back numBombs bombs, and
	/// reopens refills and the move scan.
	/// </summary>
	public void ResetBoardShowNewGems()
	{
		// Add Normal Gems
		ResetBoardAddGems();
		
		m_bResettingBoard = false;
		
		bResetValidMoves = true;
		m_bNoMovesLeft = false;
	}

	/// <summary>
	/// Recasts start at the level's allowance, with no timed awards given yet.
	/// </summary>
	private void InitResetBoardAvailable()
	{
		m_ResetBoardCount = Settings.CurrentLevel.Recasts;
		m_NumAwardedRecasts = 0;
	}
	
	/// <summary>
	/// Up to three extra recasts are awarded as elapsed time reaches the level's AwardRecastTime1,
	/// 2 and 3 in turn; an award time of zero ends the awards. The HUD gets the progress from the
	/// previous award time to the next. Example: times 30 and 60 with 45 seconds elapsed give (45 -
	/// 30) / 30 = 0.5.
	/// </summary>
	private void UpdateRecasts()
	{
		int nextAwardTime = 0;
		int lastAwardTime = 0;
		
		if ( m_NumAwardedRecasts == 0 )
		{
			nextAwardTime = Settings.CurrentLevel.AwardRecastTime1;
		}
		else if ( m_NumAwardedRecasts == 1 )
		{
			nextAwardTime = Settings.CurrentLevel.AwardRecastTime2;
			lastAwardTime = Settings.CurrentLevel.AwardRecastTime1;
		}
		else if ( m_NumAwardedRecasts == 2 )
		{
			nextAwardTime = Settings.CurrentLevel.AwardRecastTime3;
			lastAwardTime = Settings.CurrentLevel.AwardRecastTime2;
		}
		
		if ( nextAwardTime != 0 )
		{
			float gameTime = startTime - currentTime;
			
			float remainingToNextAward = 0.0f;
			if ( nextAwardTime > lastAwardTime )
			{
				remainingToNextAward = (float)( gameTime - lastAwardTime ) / (float)( nextAwardTime - lastAwardTime );
			}
			
			if ( hudScript != null )
			{
				hudScript.UpdateRecast( m_ResetBoardCount, true, remainingToNextAward );
			}
			
			if ( (int)gameTime >= nextAwardTime )
			{
				SoundUtil.PlaySFX( m_Sounds.m_RecastAwarded );
				++m_NumAwardedRecasts;
				
				++m_ResetBoardCount;

				if ( ( Settings.Location == Settings.Locations.MiamiKeys ) &&
					 ( Settings.Level == 1 ) )
				{
					Tutorial( TutorialHud.eTutorialID.Tut03a_RecastEarned, hudScript.m_RecastButton.gameObject );
				}
			}
		}
		else if ( hudScript != null )
		{
			hudScript.UpdateRecast( m_ResetBoardCount, false, 0.0f );
		}
	}
	
	/// <summary>
	/// The level grid lists its top row first, so board row i reads data row gridSize - 1 - i;
	/// board row 0 reads entries 56 to 63. A nonzero entry replaces the cell's gem with a random
	/// rock from the location's set and blocks the cell, which keeps gems from falling past it.
	/// Nothing is placed unless the data has exactly 64 entries.
	/// </summary>
	void addRocks()
	{
		if( rocks != null && rocks.Length == gridSize * gridSize )
		{
			int rock_count = m_CurLevelItems.m_Rocks.Length;
			for(int i = 0;i < gridSize; i ++)
			{
				for(int j = 0;j < gridSize; j ++)
				{
					int index = j + i * gridSize;
					CellScript cell = cells[index];
					
					index = j + ( ( gridSize - 1 - i ) * gridSize );
					
					if( rocks[ index ] != 0 && cell != null )
					{
						GemScript gemScript = cell.gem;
						if ( gemScript != null )
						{
							gemScript.makeDeactive();
							cell.gem = null;
						}
						
						cell.isBlocked = true;
						int rockIndex = UnityEngine.Random.Range( 0, rock_count );
						
						addGem( cell, m_RocksOffset + rockIndex );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps drawing random cells (Random.Range excludes 64, so 0 to 63) until nBombs are placed. A
	/// cell qualifies when it isn't blocked, holds a gem that isn't a bomb, gadget or trapped fish,
	/// and has no bomb directly beside, above or below it, so no pair starts out armed.
	/// </summary>
	void addBombs( int nBombs )
	{
		while( nBombs > 0 )
		{
			int index = UnityEngine.Random.Range( 0,64 );
			
			CellScript cell = cells[ index ];
			CellScript adjCellLeft = getAdjacentCell( cell, CellScript.MoveHint.left );
			CellScript adjCellRight = getAdjacentCell( cell, CellScript.MoveHint.right );
			CellScript adjCellUp = getAdjacentCell( cell, CellScript.MoveHint.up );
			CellScript adjCellDown = getAdjacentCell( cell, CellScript.MoveHint.down );
			
			// Ensure no bombs are touching each other on creation - no immediate detonation
			// Ensure only plain gems are replaced (no gadgets swapped for bombs)
			
			if( !cell.isBlocked && cell.gem != null && !cell.gem.isBomb() && !cell.gem.isSpecial() )
			{
				if ( ( adjCellLeft == null ) || ( adjCellLeft.gem == null ) || ( adjCellLeft.gem.isBomb() == false ) )
				{
					if ( ( adjCellRight == null ) || ( adjCellRight.gem == null ) || ( adjCellRight.gem.isBomb() == false ) )
					{
						if ( ( adjCellUp == null ) || ( adjCellUp.gem == null ) || ( adjCellUp.gem.isBomb() == false ) )
						{
							if ( ( adjCellDown == null ) || ( adjCellDown.gem == null ) || ( adjCellDown.gem.isBomb() == false ) )
							{
								if ( IsTrappedFish( cell.gem ) == false )
								{
									cell.gem.makeDeactive();
									GemScript gemScript = addGem( cell, bombObject );
									if ( m_bActivateGems == true )
									{
										gemScript.makeActive();
									}
									else
									{
										gemScript.InitGem();
									}
									
									gemScript.transform.parent = transform;
									nBombs--;
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Places the level's trapped fish and builds its moving platforms. Grid positions count rows
	/// from the top, so the board row is gridSize - 1 - GridPosY. A Candidate item puts its fish,
	/// by index as a pool row, straight into the cell. An IceBlockFish item clears its cell when
	/// the cell is on the board and creates a platform; a platform that starts off screen waits on
	/// the left (negative x) or right side of its row.
	/// </summary>
	private void AddGridItems()
	{
		m_Platforms = new List<MovingPlatform>();
		m_PlatformsWaiting = new MovingPlatform[gridSize,2];
		
		List<GridItem> gridItems = Settings.CurrentLevel.GridItems;
		
		foreach ( GridItem gridItem in gridItems )
		{
			CellScript cell = null;
			if( gridItem.Type == GridItem.eType.Candidate )
			{
				// note rows listed in reverse order
				int index = gridItem.GridPosX + ( ( gridSize - 1 - gridItem.GridPosY ) * gridSize );
				cell = cells[ index ];
				
				if ( cell.gem != null )
				{
					cell.gem.makeDeactive();
					cell.gem = null;
				}
				
				addGem( cell, gridItem.Index );
			}
			else if ( gridItem.Type == GridItem.eType.IceBlockFish )
			{
				if ( ( gridItem.GridPosX >= 0 ) &&
					 ( gridItem.GridPosX < gridSize ) &&
					 ( gridItem.GridPosY >= 0 ) &&
					 ( gridItem.GridPosY < gridSize ) )
				{
					int index = gridItem.GridPosX + ( ( gridSize - 1 - gridItem.GridPosY ) * gridSize );
					cell = cells[ index ];
					
					if ( cell.gem != null )
					{
						cell.gem.makeDeactive();
						cell.gem = null;
					}
				}
				
				MovingPlatform curPlatform = new MovingPlatform();
				curPlatform.Init( gridItem, gridSize, this );
				m_Platforms.Add( curPlatform );
				
				// Check for platforms entering grid at start of level
				if ( curPlatform.StartsOffscreen == true )
				{
					if ( gridItem.GridPosX < 0 )
					{
						m_PlatformsWaiting[gridSize - 1 - gridItem.GridPosY, 0] = curPlatform;
					}
					else
					{
						m_PlatformsWaiting[gridSize - 1 - gridItem.GridPosY, 1] = curPlatform;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Frozen fish use their own pool rows, reached by offset plus fish index. A missing template
	/// leaves the row null, and then nothing is placed.
	/// </summary>
	public void AddFrozenFish( CellScript cell, int fishIndex )
	{
		if ( gemPools[m_FrozenFishOffset + fishIndex, 0] != null )
		{
			addGem( cell, m_FrozenFishOffset + fishIndex );
		}
	}
	
	/// <summary>
	/// The fish index is used directly as the gem pool row.
	/// </summary>
	public void AddThawedFish( CellScript cell, int fishIndex )
	{
		addGem( cell, fishIndex );
	}
	
	void fireExplosion(CellScript cell)
	{
	}
	
	private Vector3 midPoint = new Vector3();

	/// <summary>
	/// Draws one link as two bolts running from the midpoint out to each end, using the first two
	/// idle instances. The material is picked by runLength - 3, clamped to the array, so runLength
	/// 3 picks the first. No bolt is drawn without a material.
	/// </summary>
	void fireLightningBolt( Transform fromPos, Transform toPos, int runLength)
	{
		Material mat = null;
		
		if ( boltMaterials != null )
		{
			int index = runLength - 3;
			
			index = Mathf.Clamp( index, 0, boltMaterials.Length - 1 );
			
			if ( index < boltMaterials.Length )
			{
				mat = boltMaterials[index];
			}
		}
		
		if ( bolts != null &&  mat != null )
		{
			int numTargets = 0;
			
			midPoint = ( fromPos.position + toPos.position) * 0.5f;
			
			foreach(LightningBoltInstance bolt in bolts)
			{
				if( !bolt.m_bActive)
				{
					if ( numTargets == 0 )
					{
						bolt.Start( midPoint, toPos.position, 50, 0.5f, mat);					
					}
					else
					{
						bolt.Start( midPoint, fromPos.position, 50, 0.5f, mat);					
					}
					
					++numTargets;
					
					if ( numTargets == 2 )
					{
						break;
					}				
				}
			}
		}
	}
	
	void updateLightningBolts()
	{
        if ( bolts != null ){
		    foreach(LightningBoltInstance bolt in bolts)
		    {
			    if( bolt.m_bActive)
			    {
				    bolt.Update();
			    }
		    }
        }
	}
		
	/// <summary>
	/// Keeps the current star count up to date each tick from the scoring script.
	/// </summary>
	void updateStars()
	{
		stars = scoringScript.GetNumStars( false );
	}
	
	/// <summary>
	/// Ambient sound is skipped on low spec.
	/// </summary>
	private void PlayAmbientSounds()
	{
		if ( Settings.LowSpec == false )
		{
			for ( int i = 0; i < m_AmbientSounds.Length; ++i )
			{
				if ( m_AmbientSounds[i] != null )
				{
					m_AmbientSounds[i].Play();
				}
			}
		}
	}
	
	private void StopAmbientSounds()
	{
		for ( int i = 0; i < m_AmbientSounds.Length; ++i )
		{
			if ( m_AmbientSounds[i] != null )
			{
				m_AmbientSounds[i].Stop();
			}
		}
	}
	
	/// <summary>
	/// Bomb warning sounds are muted together with the ambient loops.
	/// </summary>
	private void MuteAmbientSounds( bool bMute )
	{
		for ( int i = 0; i < m_AmbientSounds.Length; ++i )
		{
			if ( m_AmbientSounds[i] != null )
			{
				m_AmbientSounds[i].Mute( bMute );
			}
		}
		
		m_BombWarningSounds.Mute( bMute );
	}
	
	/// <summary>
	/// Returns the first trapped fish in cell order, starting bottom left, for the trapped-fish
	/// tutorial to point at.
	/// </summary>
	private GameObject GetTutorialContextObjTrappedFish()
	{
		int numCells = cells.Length;
		for ( int i = 0; i < numCells; ++i )
		{
			CellScript cellScript = cells[i];
			if ( ( cellScript != null ) &&
				 ( cellScript.gem != null ) &&
				( IsTrappedFish( cellScript.gem ) == true ) )
			{
				return cellScript.gem.gameObject;
			}
		}
		
		return null;
	}
	
	private GameObject GetTutorialContextObjFrozenFish()
	{
		int numCells = cells.Length;
		for ( int i = 0; i < numCells; ++i )
		{
			CellScript cellScript = cells[i];
			if ( ( cellScript != null ) &&
				 ( cellScript.gem != null ) &&
				 ( cellScript.Platform != null ) )
			{
				return cellScript.gem.gameObject;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// The gadget-launch and match-hint tutorials are told which side the cell is on, columns 0 to
	/// 3 being the left. The tutorial is anchored on the cell's gem, or on the cell when it is
	/// empty.
	/// </summary>
	public void Tutorial( TutorialHud.eTutorialID tutorialID, CellScript contextCell )
	{
		if ( ( hudScript != null ) &&
			 ( hudScript.m_Tutorial != null ) )
		{
			bool? isLeft = null;
			if ( ( tutorialID == TutorialHud.eTutorialID.Tut00a_BubblesHintAtAMatch ) ||
				 ( tutorialID == TutorialHud.eTutorialID.Tut02_GadgetLaunched ) )
			{
				if ( contextCell.x < 4 )
				{
					isLeft = true;
				}
				else
				{
					isLeft = false;
				}
			}
			
			GameObject contextObj = null;
			if ( contextCell != null )
			{
				contextObj = ( contextCell.gem != null ) ? contextCell.gem.gameObject : contextCell.gameObject;
			}
			
			hudScript.m_Tutorial.ShowTutorialIfFirstTime( this, tutorialID, contextObj, isLeft );
		}
	}
	
	public void Tutorial( TutorialHud.eTutorialID tutorialID, GameObject contextObj )
	{
		if ( ( hudScript != null ) &&
			 ( hudScript.m_Tutorial != null ) )
		{
			hudScript.m_Tutorial.ShowTutorialIfFirstTime( this, tutorialID, contextObj, null );
		}
	}
	
	public void TutorialAction( TutorialHud.eActionToClose action )
	{
		if ( ( hudScript != null ) &&
			 ( hudScript.m_Tutorial != null ) )
		{
			hudScript.m_Tutorial.AddTutorialAction( action );
		}
	}
	
	/// <summary>
	/// While a tutorial waiting for a gadget to be used is showing, only swaps that involve a
	/// special gem pass. Other tutorials decide for themselves, and with no tutorial shown every
	/// swap passes.
	/// </summary>
	private bool IsTutorialAllowingSwaps( CellScript cell0, CellScript cell1 )
	{
		if ( ( hudScript != null ) &&
			 ( hudScript.m_Tutorial != null ) &&
			 ( hudScript.m_Tutorial.IsShowingTutorial() == true ) )
		{
			if ( hudScript.m_Tutorial.GetActionToClose() == TutorialHud.eActionToClose.GadgetActivated )
			{
				if ( ( ( cell0 != null ) && ( cell0.gem != null ) && ( cell0.gem.isSpecial() == true ) ) || 
					 ( ( cell1 != null ) && ( cell1.gem != null ) && ( cell1.gem.isSpecial() == true ) ) )
				{
					return true;
				}
				
				return false;
			}
			
			return hudScript.m_Tutorial.IsGemSwappingAllowed();
		}
		
		return true;
	}
	
	/// <summary>
	/// Bonuses are added only for a completed day: whole seconds left times PerSecondBonus, plus
	/// the gadgets of each of the three kinds left in the palette times that kind's bonus. Example:
	/// 20.7 seconds left at 10 a second gives 200. A positive total is posted for the current
	/// profile. After a Mines ending nothing is saved; otherwise stars only go up, the best score
	/// is replaced by a higher one or an equal one reached faster, and one star or more unlocks the
	/// next day.
	/// </summary>
	public void endOfLevel()
	{
		if ( ( Settings.CurrentLevel != null ) && 
			 ( scoringScript != null ) )
		{
			int nScore = scoringScript.getTotalScore();
			float totalTimeTaken = startTime - currentTime;
				
			int timeBonus = 0;
			int gadgetBonus = 0;
			if ( gameOver == GameOverReason.Complete )
			{
				// Add level time left and gadget bonus points
				timeBonus += (int)currentTime * Settings.gameLevelData.PerSecondBonus;
				gadgetBonus += itemPalette.items[0].count * Settings.gameLevelData.PowerNetBonus;
				gadgetBonus += itemPalette.items[1].count * Settings.gameLevelData.AquaGrabBonus;
				gadgetBonus += itemPalette.items[2].count * Settings.gameLevelData.ElectroZapBonus;
			}
			
			scoringScript.TimeBonus = timeBonus;
			scoringScript.GadgetBonus = gadgetBonus;
			
			nScore += timeBonus + gadgetBonus;
			
			// Post the day's score to the online table under the player's profile
			if ( ( nScore > 0 ) && ( UserProfile.current != null ) )
			{
				new HiScoreData( UserProfile.current.name, nScore ).postScore( Globals.GameName, Settings.GameModes.StoryMode.ToString() );
			}
			
			stars = scoringScript.GetNumStars( true );
			
			Progression.LevelProgress levelData = Settings.progressionData.getLevelProgress( Settings.CurrentLevel );
			
			if( levelData != null && gameOver != GameOverReason.Mines )
			{
				//compare # of stars, score and time
				if( levelData.stars < stars )
				{
					// If a higher star count has been achieved, but the score is down,
					//  we're stuck, i.e. stars wouldn't be reflected in saved data.
					levelData.stars = stars;
				}
				
				if ( ( levelData.score < nScore ) || 
					 ( ( levelData.score == nScore  ) && ( totalTimeTaken < levelData.timeTaken ) ) )
				{
					levelData.score = nScore;
					levelData.timeTaken = totalTimeTaken;
				}
				
				if( levelData.stars >= 1 )
				{
					// Read before unLockNextLevel, so it reports whether this result did the
					// unlocking.
					bool bNextLevelUnlocked = !Settings.progressionData.IsNextLevelUnlocked( levelData );
					
					Settings.progressionData.unLockNextLevel( levelData );
					
					m_bNextLevelUnlocked = bNextLevelUnlocked;
				}
				
				Settings.progressionData.Save();
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the day and moves straight on to DailyCatch from Enter. Gems stay hidden when the
	/// bobbing intro will reveal them. Code placed after ChangeState in Enter still runs.
	/// </summary>
	public class state_StartGame : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			entity.m_Ocean.Backdrop.ShowBackdropWithoutHUD();
			
			bool bActivateGems = ( entity.BombsBobbingUpAnim == null );
			entity.restartGame( bActivateGems );
			
			entity.EnableGameCameras( true );
			
			if ( entity.Trawler != null )
			{
				entity.Trawler.Hide();
			}
			
			entity.hudScript.HideHUDItems();
			
			Application.targetFrameRate = Settings.DefaultTargetFrameRate;
			
			entity.m_BombWarningSounds.ResetWarningSound();
			
			entity.ChangeState( GameScript.DailyCatch );
			
			if ( ( DebugUtils.m_bShowFPSText == true ) &&
				 ( entity.m_FPSText != null ) )
			{
				entity.m_FPSText.SetActiveRecursively( true );
			}
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
		}
		
		public override void Exit( GameScript entity )
		{
		}
	}
	
	/// <summary>
	/// Shows the catch targets and hides the pause and recast buttons on every frame. It moves on
	/// when the intro finishes, or after 3 seconds for the bot: to IntroAnim when a bobbing
	/// animation exists, otherwise to InGame. On exit the in-game music is delayed by the length of
	/// the trawler's arrival.
	/// </summary>
	public class state_DailyCatch : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			entity.fTimer = 3.0f;
			entity.hudScript.showDailyCatchIntro();
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			if ( entity.hudScript.m_PauseButton != null )
			{
				entity.hudScript.m_PauseButton.SetActiveRecursively( false );
			}
			
			if ( entity.hudScript.m_RecastButtonRoot != null )
			{
				entity.hudScript.m_RecastButtonRoot.SetActiveRecursively( false );
			}
			
			entity.fTimer -= Time.deltaTime;
			
			if ( ( entity.hudScript.IsDailyCatchIntroComplete() == true ) ||
				 ( ( entity.botPlayer == true ) && ( entity.fTimer <= 0.0f ) ) )
			{
				entity.ChangeState( ( entity.BombsBobbingUpAnim != null ) ? GameScript.IntroAnim : GameScript.InGame );
			}
		}
		
		public override void Exit( GameScript entity )
		{
			entity.hudScript.hideInfoText();
			
			if ( MusicMgr.getSingleton != null )
			{
				float fMusicDelay = MusicMgr.getSingleton.m_fDefaultFadeInSpeed;
				if ( entity.Trawler != null )
				{
					fMusicDelay = entity.Trawler.GetArriveAnimationLengthSecs();
				}
				
				MusicMgr.TransitToInGameMusic( fMusicDelay, MusicMgr.getSingleton.m_fDefaultFadeInSpeed );
			}
		}
	}
	
	/// <summary>
	/// Plays the trawler arrival, the level name and the bobbing animation for at least 4 seconds
	/// and until the animation ends. Exit reveals the gems and the HUD and starts ambient sound.
	/// </summary>
	public class state_IntroAnim : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			if ( entity.Trawler != null )
			{
				entity.Trawler.ArriveAnimation();
			}
			
			string levelName;
			if ( LocalizationSystem.getSingleton.GetLanguage() != SystemLanguage.English )
			{
				levelName = HudScript.GetDayNumberString();
			}
			else
			{
				levelName = LocalizationSystem.getSingleton.getLocalizedString( Settings.CurrentLevel.Name, LocalizationSystem.LocalizedType.FRONTEND );
			}
			
			entity.hudScript.ShowLevelNameMessage( true, levelName );
			
			entity.BombsBobbingUpAnim.BeginAnim();
			
			entity.ShowLobsterPots( true );
			entity.ShowRocks();
			
			entity.fTimer = 4.0f;
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			entity.fTimer -= Time.deltaTime;
			
			entity.BombsBobbingUpAnim.UpdateAnim();
			
			if ( ( entity.BombsBobbingUpAnim.IsAnimComplete() == true ) &&
				 ( entity.fTimer < 0.0f ) )
			{
				entity.ChangeState( GameScript.InGame );
			}
		}
		
		public override void Exit( GameScript entity )
		{
			entity.PlayAmbientSounds();
			
			entity.BombsBobbingUpAnim.ShowGameGems();
			
			entity.hudScript.ShowLevelNameMessageHideAnim();
			entity.hudScript.ShowHUDItems();
			entity.hudScript.FadeInHUD();
			entity.hudScript.UpdateFadeInHUD();
			
			if ( ( Settings.Location == Settings.Locations.MiamiKeys ) &&
				 ( Settings.Level == 0 ) )
			{
				GameObject contextObj = entity.hudScript.m_DailyCatch.GetTutorialContextObj();
				entity.Tutorial( TutorialHud.eTutorialID.Tut00_StartOfFirstGame, contextObj );
			}
		}
	}
	
	/// <summary>
	/// On entry, shows the first-time tutorial that fits the location and day, then runs UpdateGame
	/// every frame. A finished day moves to its end state; a board with no moves, or the cheat,
	/// starts an automatic recast.
	/// </summary>
	public class state_InGame : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			if ( ( Settings.Location == Settings.Locations.MiamiKeys ) &&
				 ( Settings.Level == 1 ) )
			{
				entity.Tutorial( TutorialHud.eTutorialID.Tut03_MultipleMines, (GameObject)null );
			}
			else if ( ( Settings.Location == Settings.Locations.MiamiKeys ) &&
					  ( Settings.Level == 2 ) )
			{
				entity.Tutorial( TutorialHud.eTutorialID.Tut04_RecastIntro, (GameObject)null );
			}
			else if ( ( Settings.Location == Settings.Locations.YellowSea ) &&
					  ( Settings.Level == 0 ) )
			{
				GameObject contextObj = entity.GetTutorialContextObjTrappedFish();
				entity.Tutorial( TutorialHud.eTutorialID.Tut05_TrappedFish, contextObj );
			}
			else if ( ( Settings.Location == Settings.Locations.Antarctic ) &&
					  ( Settings.Level == 0 ) )
			{
				GameObject contextObj = entity.GetTutorialContextObjFrozenFish();
				entity.Tutorial( TutorialHud.eTutorialID.Tut06_FrozenFish, contextObj );
			}
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			if ( entity.hudScript.IsLevelNameMessageComplete() == true )
			{
				entity.hudScript.ShowLevelNameMessage( false, null );
			}
			
			entity.hudScript.UpdateFadeInHUD();
			
			entity.UpdateGame();
			
			if ( CheckForGameOver( entity ) == false )
			{
				if ( ( entity.GetNoMovesLeft() == true ) ||
					 ( Cheats.CheckRecast() == true ) )
				{
					entity.m_bIsAutoRecast = true;
					entity.ChangeState( GameScript.Recast );
				}
			}
		}
		
		public override void Exit( GameScript entity )
		{
		}
		
		/// <summary>
		/// A Recast message starts a player recast. Restart rebuilds the day and is the only
		/// message reported as handled.
		/// </summary>
		public override bool OnMessage( GameScript entity, Message msg )
		{
			if ( msg.m_Hash == GameScript.m_RecastHash )
			{
				entity.m_bIsAutoRecast = false;
				entity.ChangeState( GameScript.Recast );
			}
			else if ( msg.m_Hash == GameScript.m_RestartHash )
			{
				entity.ChangeState( GameScript.StartGame );
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Mines sinks the boat, a full catch sends it away, and anything else runs out of time. In
		/// every case the tutorial and bomb warnings stop, the result message shows, and the board
		/// is cleared without spending a recast.
		/// </summary>
		public static bool CheckForGameOver( GameScript entity )
		{
			if ( entity.isGameOver() == true )
			{
				GameOverReason reason = entity.getGameOverReason();
				
				EndOfLevelScript.eEndOfLevelType endOfLevelType = EndOfLevelScript.eEndOfLevelType.OutOfTime;
				if ( reason == GameOverReason.Mines )
				{
					endOfLevelType = EndOfLevelScript.eEndOfLevelType.BoatSunk;
					entity.ChangeState( GameScript.BoatSinking );
				}
				else if ( reason == GameOverReason.Complete )
				{
					endOfLevelType = EndOfLevelScript.eEndOfLevelType.DayCleared;
					entity.ChangeState( GameScript.BoatLeaving );
				}
				else
				{
					entity.ChangeState( GameScript.OutOfTime );
				}
				
				entity.hudScript.m_Tutorial.HideTutorial();
				
				string resultText = EndOfLevelScript.GetEndOfLevelResultText( endOfLevelType );
				entity.hudScript.ShowEndOfLevelMessage( true, resultText );
				
				entity.EndOfGameHideGems();
				
				if ( entity.hudScript.m_GameTimer != null )
				{
					entity.hudScript.m_GameTimer.TimeUp();
				}
				
				entity.m_BombWarningSounds.StopWarningSound();
				
				return true;
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Waits, with input and matching off but the clock running, until nothing is falling, then
	/// starts the clear-out. A day ending in the meantime takes precedence.
	/// </summary>
	public class state_Recast : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			entity.UpdateGame( false );
			entity.UpdateTime();
			
			if ( ( GameScript.state_InGame.CheckForGameOver( entity ) == false ) &&
				 ( entity.CanResetBoard() == true ) )
			{
				entity.ChangeState( GameScript.Recast2 );
			}
		}
		
		public override void Exit( GameScript entity )
		{
		}
	}
	
	/// <summary>
	/// Marks the board for removal, spending a charge only when the player asked, shows the
	/// no-moves banner for automatic recasts, and waits half a second.
	/// </summary>
	public class state_Recast2 : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			entity.ResetBoardHideGems( !entity.m_bIsAutoRecast );
			
			if ( entity.m_bIsAutoRecast == true )
			{
				entity.hudScript.ShowRecastNoMoreMoves( true );
			}
			
			entity.fTimer = 0.5f;
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			entity.UpdateGame( false );
			entity.UpdateTime();
			
			entity.fTimer -= Time.deltaTime;
			
			if ( entity.fTimer < 0.0f )
			{
				entity.ChangeState( GameScript.Recast3 );
			}
		}
		
		public override void Exit( GameScript entity )
		{
		}
	}
	
	/// <summary>
	/// Frees the old gems and drops the saved gadgets back in. Once they settle, and for an
	/// automatic recast once the banner has finished, it fills the board and returns to play.
	/// </summary>
	public class state_Recast3 : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			entity.ResetBoardRemoveGemsAddSpecial();
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			entity.UpdateGame( false );
			entity.UpdateTime();
			
			if ( entity.CanResetBoard() == true )
			{
				if ( ( entity.m_bIsAutoRecast == false ) ||
					 ( entity.hudScript.IsRecastNoMoreMovesAnimComplete() == true ) )
				{
					entity.ResetBoardShowNewGems();
					entity.ChangeState( GameScript.InGame );
				}
			}
		}
		
		public override void Exit( GameScript entity )
		{
			entity.hudScript.ShowRecastNoMoreMoves( false );
		}
	}
	
	/// <summary>
	/// Plays the trawler leaving, moves the music toward the menu theme over the animation's
	/// length, and goes to GameOver when the animation ends or on a click.
	/// </summary>
	public class state_BoatLeaving : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			if ( entity.Trawler != null )
			{
				entity.Trawler.LeaveAnimation();
			}
			
			if ( MusicMgr.getSingleton != null )
			{
				float fMusicDelay = MusicMgr.getSingleton.m_fDefaultFadeInSpeed;
				if ( entity.Trawler != null )
				{
					fMusicDelay = entity.Trawler.GetLeaveAnimationLengthSecs();
				}
				
				MusicMgr.getSingleton.Transit( MusicMgr.MusicModeEnum.Menu, MusicMgr.getSingleton.m_fDefaultFadeOutSpeed, fMusicDelay );
			}
			
			SoundUtil.PlaySFX( entity.m_Sounds.m_LevelComplete );
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			entity.UpdateGame( false );
			
			if ( ( entity.Trawler == null ) ||
				 ( entity.Trawler.IsAnimationComplete() == true ) ||
				 ( Input.GetMouseButtonDown( 0 ) == true ) )
			{
				entity.ChangeState( GameScript.GameOver );
			}
		}
		
		public override void Exit( GameScript entity )
		{
		}
	}
	
	/// <summary>
	/// Plays the out-of-time animation and goes to GameOver after 3.5 seconds, on a click, or at
	/// once when there is no trawler. The music moves to the menu theme after 5 seconds.
	/// </summary>
	public class state_OutOfTime : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			if ( entity.Trawler != null )
			{
				entity.Trawler.OutOfTimeAnimation();
			}
			
			entity.fTimer = 3.5f;
			
			if ( MusicMgr.getSingleton != null )
			{
				float fMusicDelay = 5.0f;
				MusicMgr.getSingleton.Transit( MusicMgr.MusicModeEnum.Menu, MusicMgr.getSingleton.m_fDefaultFadeOutSpeed, fMusicDelay );
			}
			
			SoundUtil.PlaySFX( entity.m_Sounds.m_LevelLost );
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			entity.UpdateGame( false );
			
			entity.fTimer -= Time.deltaTime;
			
			if ( ( entity.Trawler == null ) ||
				 ( entity.fTimer < 0.0f ) ||
				 ( Input.GetMouseButtonDown( 0 ) == true ) )
			{
				entity.ChangeState( GameScript.GameOver );
			}
		}
		
		public override void Exit( GameScript entity )
		{
		}
	}
	
	/// <summary>
	/// One second in (the timer passing 4.5 of 5.5), the music starts moving to the menu theme.
	/// Exit makes sure it is headed there even when a click skipped ahead.
	/// </summary>
	public class state_BoatSinking : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			if ( entity.Trawler != null )
			{
				entity.Trawler.SinkingAnimation();
			}
			
			entity.fTimer = 5.5f;
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			entity.UpdateGame( false );
			
			float fPrevTimer = entity.fTimer;
			entity.fTimer -= Time.deltaTime;
			
			if ( ( MusicMgr.getSingleton != null ) &&
				 ( fPrevTimer > 4.5f ) &&
				 ( entity.fTimer <= 4.5f ) )
			{
				MusicMgr.getSingleton.Transit( MusicMgr.MusicModeEnum.Menu, MusicMgr.getSingleton.m_fDefaultFadeOutSpeed, 4.5f );
			}
			
			if ( ( entity.Trawler == null ) ||
				 ( entity.fTimer < 0.0f ) ||
				 ( Input.GetMouseButtonDown( 0 ) == true ) )
			{
				entity.ChangeState( GameScript.GameOver );
			}
		}
		
		public override void Exit( GameScript entity )
		{
			if ( ( MusicMgr.getSingleton != null ) &&
				 ( MusicMgr.getSingleton.IsInModeOrTransitingToMode( MusicMgr.MusicModeEnum.Menu ) == false ) )
			{
				MusicMgr.getSingleton.Transit( MusicMgr.MusicModeEnum.Menu );
			}
		}
	}
	
	/// <summary>
	/// Waits 0.7 seconds of settled board before the score screen, or no time at all if the boat
	/// sank. The timer runs only while no ordinary gem is animating.
	/// </summary>
	public class state_GameOver : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			if ( ( entity.Trawler != null ) &&
				 ( entity.Trawler.IsSinking() == true ) )
			{
				entity.fTimer = -1.0f;
			}
			else
			{
				entity.fTimer = 0.7f;
			}
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			entity.UpdateGame( false );
			
			if ( entity.CanResetBoard() == true )
			{
				entity.fTimer -= Time.deltaTime;
			}
			
			if ( entity.fTimer < 0.0f )
			{
				entity.ChangeState( GameScript.GameOverScores );
			}
		}
		
		public override void Exit( GameScript entity )
		{
		}
	}
	
	/// <summary>
	/// Records the result, shows the screen that matches the reason, and acts on the chosen button:
	/// map, retry or next day. On a location's last day, next day checks in order for an unlicensed
	/// game, a further location (its boss scene), an end-of-game screen, and finally the map.
	/// </summary>
	public class state_GameOverScores : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			entity.StopAmbientSounds();
			
			entity.endOfLevel();
			
			entity.fTimer = 4.0f;
			
			entity.endOfGame();
			
			if ( entity.getGameOverReason() == GameOverReason.Complete )
			{
				entity.hudScript.showLevelComplete( entity.scoringScript );
			}
			else if ( entity.getGameOverReason() == GameOverReason.TimeUp )
			{
				entity.hudScript.showTimesUp( entity.scoringScript );
			}
			else if ( entity.getGameOverReason() == GameOverReason.Mines )
			{
				entity.hudScript.showMinesTriggered( entity.scoringScript );
			}
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			entity.UpdateGame( false );
			
			EndOfLevelScript endOfLevel = entity.hudScript.m_EndOfLevel;
			EndOfLevelScript.eAction action = EndOfLevelScript.eAction.None;
			if ( endOfLevel != null )
			{
				action = endOfLevel.ButtonSelected;
			}
			else if ( Input.GetMouseButtonDown( 0 ) == true )
			{
				action = EndOfLevelScript.eAction.ReturnToMap;
			}
			
			if ( action == EndOfLevelScript.eAction.ReturnToMap )
			{
				Application.targetFrameRate = Settings.DefaultTargetFrameRate;
				entity.ShowLoadingScreen( "Frontend Scene" );
			}
			else if ( action == EndOfLevelScript.eAction.Retry )
			{
				Application.targetFrameRate = Settings.DefaultTargetFrameRate;
				entity.ChangeState( GameScript.StartGame );
			}
			else if ( action == EndOfLevelScript.eAction.NextDay )
			{
				Application.targetFrameRate = Settings.DefaultTargetFrameRate;
				
				Progression.LevelProgress levelProgress = Settings.progressionData.getLevelProgress( Settings.CurrentLevel );
				if ( Settings.progressionData.IsFinalLevelAtLocation( levelProgress ) == true )
				{
					if ( Globals.m_bGameIsLicensed == false )
					{
						entity.ChangeState( GameScript.GameUnlicensed );
					}
					else if ( Settings.Location < Settings.Locations.Antarctic )
					{
						Settings.SetLocationAndReturnMapScreen( (Settings.Locations)( (int)Settings.Location + 1 ) );
						Settings.Level = 0;
						Settings.getLevel( (int)Settings.Location, Settings.Level );
						entity.ShowLoadingScreen( "Boss Scene" );
					}
					else if ( entity.hudScript.m_EndOfGame != null )
					{
						entity.ChangeState( GameScript.EndOfGameAd );
					}
					else
					{
						entity.ShowLoadingScreen( "Frontend Scene" );
					}
				}
				else
				{
					Settings.Level++;
					Settings.getLevel( (int)Settings.Location, Settings.Level );
					entity.ChangeState( GameScript.StartGame );
				}
			}
		}
		
		public override void Exit( GameScript entity )
		{
			entity.hudScript.hideInfoText();
		}
	}
	
	/// <summary>
	/// Shows the end-of-game screen with only the HUD camera drawing, until the player chooses to
	/// return to the map.
	/// </summary>
	public class state_EndOfGameAd : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			entity.hudScript.ShowGameComplete();
			entity.EnableGameCamerasEndOfDay();
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			EndOfGameScript endOfGame = entity.hudScript.m_EndOfGame;
			EndOfGameScript.eAction action = endOfGame.ButtonSelected;
			
			if ( action == EndOfGameScript.eAction.ReturnToMap )
			{
				Application.targetFrameRate = Settings.DefaultTargetFrameRate;
				entity.ShowLoadingScreen( "Frontend Scene" );
			}
		}
		
		public override void Exit( GameScript entity )
		{
			entity.hudScript.hideInfoText();
		}
	}
	
	/// <summary>
	/// Shows the unlicensed screen with only the HUD camera drawing, until the player chooses to
	/// return to the map.
	/// </summary>
	public class state_GameUnlicensed : State<GameScript>
	{
		public override void Enter( GameScript entity )
		{
			entity.hudScript.ShowGameUnlicensed();
			entity.EnableGameCamerasEndOfDay();
		}
		
		public override void Execute( GameScript entity, float fTime )
		{
			GameUnlicensedScript gameUnlicensed = entity.hudScript.m_GameUnlicensed;
			GameUnlicensedScript.eAction action = gameUnlicensed.ButtonSelected;
			
			if ( action == GameUnlicensedScript.eAction.ReturnToMap )
			{
				Application.targetFrameRate = Settings.DefaultTargetFrameRate;
				entity.ShowLoadingScreen( "Frontend Scene" );
			}
		}
		
		public override void Exit( GameScript entity )
		{
			entity.hudScript.hideInfoText();
		}
	}
}
