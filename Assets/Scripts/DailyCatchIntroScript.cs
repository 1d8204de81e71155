/*
 * Shows the daily catch screen: the day number, a location-specific boss polaroid, a game timer
 * and one catch item per fish type the current level asks for. ShowDailyCatch sets everything up
 * and starts the state machine. The machine waits 0.8 seconds, then stamps in one item's count
 * every 0.5 seconds with a sound and a pound animation until all are shown. A mouse-button release
 * at any point hides the screen and marks it Hidden, which is what IsComplete reports.
 */
using UnityEngine;

public class DailyCatchIntroScript : StateMachine<DailyCatchIntroScript>
{
	public GameObject m_Fish;

	public PlaneMesh m_Background;

	public PlaneMesh m_BossPolaroid;
	public Texture2D[] m_BossPolaroidTextures;

	public CatchItemScript[] m_CatchItems;

	public MeshRenderer m_LocationHelp;

	public Texture2D m_BlackTex;

	public TextMesh m_DayText;

	public SoundUtil.AudioClipAndVolume m_ClickThroughSound;

	public SoundUtil.AudioClipAndVolume m_FishStampedInSound;

	public GameTimer m_GameTimer;

	/// <summary>
	/// True once the screen has been dismissed by a click or HideDailyCatch; ShowDailyCatch sets
	/// the state back to ShowCatch.
	/// </summary>
	public bool IsComplete ()
	{
		return (m_State == eState.Hidden);
	}

	// IMPLEMENT STATE MACHINE
	public static State<DailyCatchIntroScript>	stateIdle = new state_Idle();
	public static State<DailyCatchIntroScript>	stateStart = new state_Start();
	public static State<DailyCatchIntroScript>	stateShowNextFishCount = new state_ShowNextFishCount();

	public override DailyCatchIntroScript getOwner()
	{
		return this;
	}
	public class state_Idle : State<DailyCatchIntroScript>
	{
		public override void Enter(DailyCatchIntroScript entity)
		{
		}
		public override void Execute(DailyCatchIntroScript entity, float fTime)
		{
		}
		public override void Exit(DailyCatchIntroScript entity)
		{
		}
	}
	public class state_Start : State<DailyCatchIntroScript>
	{
		public override void Enter(DailyCatchIntroScript entity)
		{
			// Pause before the first count is stamped in.
			entity.m_fTimer = 0.8f;
		}
		public override void Execute(DailyCatchIntroScript entity, float fTime)
		{
			entity.m_fTimer -= Time.deltaTime;
			if (entity.m_fTimer < 0)
			{
				// With no fish types to show, go straight to idle; otherwise start stamping from
				// item 0.
				entity.ChangeState (entity.m_NumFishTypes > 0 ? stateShowNextFishCount : stateIdle);
			}
		}
		public override void Exit(DailyCatchIntroScript entity)
		{
		}
	}
	public class state_ShowNextFishCount : State<DailyCatchIntroScript>
	{
		public override void Enter(DailyCatchIntroScript entity)
		{
			// Makes the next item's text visible, since ShowCatchItem left it hidden.
			// m_NumFishTypes is capped at the m_CatchItems length, so this index stays in range.
			entity.m_CatchItems[entity.m_NumFishCountsShown].ShowFishAndText(true, true);
			SoundUtil.PlaySFX(entity.m_FishStampedInSound);
			entity.TriggerPoundAnim();
			entity.m_NumFishCountsShown++;
			entity.m_fTimer = 0.5f;
		}
		public override void Execute(DailyCatchIntroScript entity, float fTime)
		{
			// Once every counted type is shown, stop; otherwise wait 0.5 seconds and move to this
			// same state again for the next item.
			if (entity.m_NumFishCountsShown >= entity.m_NumFishTypes)
			{
				entity.ChangeState (stateIdle);
			}
			else
			{
				entity.m_fTimer -= Time.deltaTime;
				if (entity.m_fTimer < 0)
				{
					entity.ChangeState (stateShowNextFishCount);
				}
			}
		}
		public override void Exit(DailyCatchIntroScript entity)
		{
		}
	}												 

	public override void UpdateLogic(float fTime)
	{
		base.UpdateLogic(fTime);
		DoUpdate();
	}

	private void DoUpdate()
	{
		// Any mouse-button release dismisses the screen, including while counts are still being
		// stamped in.
		if (Input.GetMouseButtonUp(0))
		{
			SoundUtil.PlaySFX(m_ClickThroughSound);
			HideDailyCatch();
			m_State = eState.Hidden;
		}
	}

	public void ShowDailyCatch()
	{
		gameObject.active = true;
		
		m_Background.gameObject.SetActiveRecursively(true);
		
		m_DayText.text = HudScript.GetDayNumberString();
		
		m_BossPolaroid.gameObject.SetActiveRecursively(true);
		// The polaroid texture is picked by the location's integer value, so
		// m_BossPolaroidTextures needs an entry for each location value used.
		m_BossPolaroid.GetComponent<MeshRenderer>().material.mainTexture = m_BossPolaroidTextures[(int)Settings.Location];

		m_NumFishCountsShown = 0;
		
		HideLocationHelp();
		ShowCatchItems();
		
		m_State = eState.ShowCatch;
		
		ChangeState(stateStart);
	}

	public void HideDailyCatch()
	{
		if (gameObject.active)
		{
			gameObject.SetActiveRecursively(false);
		}
		
		HideLocationHelp();
		m_BossPolaroid.gameObject.SetActiveRecursively(false);
		
		m_State = eState.Hidden;
	}

	private void ShowCatchItems()
	{
		// Passing true includes inactive children. The level's fish Index is used directly as an
		// index into this array, so the child order must match the fish indices.
		GemScript[] gems = m_Fish.GetComponentsInChildren<GemScript>(true);
		int maxFish = gems.Length;
		
		Level lvl = Settings.getLevel((int)Settings.Location, Settings.Level);
		int CatchItemsUsed = 0;
		if (lvl != null)
		{
			foreach (ActiveFish activeFish in lvl.ActiveFish)
			{
				int Index = activeFish.Fish.Index;
				int Quantity = activeFish.Quantity;
				// Fish with no quantity, or with an index beyond the available gem templates, get
				// no catch item, and the used items stay packed from slot 0. Example: three valid
				// fish with five catch items shows slots 0 to 2, hides 3 and 4, and sets
				// m_NumFishTypes to 3.
				if (Quantity > 0 && Index < maxFish)
				{
					ShowCatchItem(CatchItemsUsed, Quantity, Index, gems[Index].gemImage.renderer.sharedMaterial);
					CatchItemsUsed++;
				}
			}
		}
		
		m_NumFishTypes = Mathf.Min(CatchItemsUsed, m_CatchItems.Length);
		
		for (;CatchItemsUsed<m_CatchItems.Length; CatchItemsUsed++)
		{
			HideCatchItem(CatchItemsUsed);
		}
		
		m_GameTimer.ShowTimer();
		m_GameTimer.UpdateTime(Settings.CurrentLevel.Time);
	}
	
	private void ShowCatchItem(int ListIndex, int Quantity, int fishType, Material SharedFishMaterial)
	{
		if (ListIndex < m_CatchItems.Length)
		{	
			CatchItemScript script = m_CatchItems[ListIndex];
			
			// Show the fish but keep the text hidden until state_ShowNextFishCount stamps it in.
			script.ShowFishAndText(true, false);
			script.Quantity = Quantity;
			script.FishRenderer.sharedMaterial = SharedFishMaterial;
			Vector2 uvOffset;
			Vector2 uvScale;
			// Every fish type shares one material, so the plane's UVs select this type's region of
			// it.
			TextureUtil.GetFishUVs(fishType, out uvOffset, out uvScale);
			PlaneMesh plane = script.FishRenderer.GetComponent<PlaneMesh>();
			plane.SetUVs(uvOffset, uvScale);
		}
	}

	private void HideCatchItem(int ListIndex)
	{
		if (ListIndex < m_CatchItems.Length)
		{	
			CatchItemScript script = m_CatchItems[ListIndex];
			script.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void HideCatchItems()
	{
		foreach (CatchItemScript script in m_CatchItems)
		{
			script.gameObject.SetActiveRecursively(false);
		}
		m_GameTimer.HideTimer();
	}

	private void ShowLocationHelp()
	{
	}
	
	private void HideLocationHelp()
	{
	}
	
	private void TriggerPoundAnim()
	{
		// Pounds the timer and every catch item, hidden ones included.
		m_GameTimer.animation.Play("GameTimerPound");
		int count = m_CatchItems.Length;
		for (int i = 0; i < count; i++)
		{
			m_CatchItems[i].animation.Play("CatchItemPound");
		}
	}

	private enum eState
	{
		Hidden,
		ShowHelp,
		ShowCatch
	}

	private eState m_State;

	private float m_fTimer;

	private int m_NumFishTypes;
	private int m_NumFishCountsShown;
}
