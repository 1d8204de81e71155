/*
 * Manages one reusable gem on the board, plus GemRow, a fixed-capacity list of cells. A gem starts
 * deactivated and is brought into use with makeActive. Each frame it works through a queue of
 * moves and runs a small code-driven animation. Once setToRemove is called, it plays out its
 * removal for fDyingTime and then deactivates itself. isAnimating and wasAnimating let other code
 * wait until gems stop moving or dying, and static CanMatchWith decides which gem types pair up in
 * a match.
 */
using UnityEngine;
using System.Collections.Generic;

public class GemRow
{
	public CellScript[] cells;
	public int rowLength;
	public int mask;
	public bool isValid = true;

	public GemRow()
	{
		// Capacity is gridSize, so a row holds at most that many cells.
		cells = new CellScript[GameScript.gridSize];
	}

	/// <summary>
	/// Clears the row for reuse; the cells array is kept and overwritten by later addGem calls.
	/// </summary>
	public void reset()
	{
		rowLength = 0;
		isValid = true;
		mask = 0;
	}

	public void addGem(CellScript cell)
	{
		cells[rowLength] = cell;
		rowLength++;
	}
}

public class GemScript : MonoBehaviour
{
	enum eCodeAnim
	{
		None,
		AppearInitial,
		Appear,
		Alive,
		Remove
	}
	eCodeAnim m_codeAnim = eCodeAnim.None;
	float m_animTimer = 0.0f;

	/// <summary>
	/// m_bToRemove marks a gem whose removal has begun; m_bRemoved is set only once fDyingTime has
	/// passed and the gem has been deactivated.
	/// </summary>
	bool m_bRemoved = false;
	bool m_bToRemove = false;
	float m_fRemoveTime = 0.0f;
	[HideInInspector]
	public int m_x;
	[HideInInspector]
	public int m_y;
	public float fDyingTime = 0.35f;
	public float maxSwimSpeed = 50;
	
	bool m_bRemoveStarted = false;
	
	[HideInInspector]
	public bool m_bUsed = false;
	
	public SfxScript sfxScript;
	
	public GemType gemType = GemType.Unknown;
	
	[HideInInspector]
	public List<MoveData> moves = new List<MoveData>();
		
	[HideInInspector]
	public bool UserMoved = false;	// indicates that the user has moved a gem for this turn
	
	[HideInInspector]
	public bool wasAnimating = false;

	public GameObject gemImage;
	public GameObject gemModel;
	public GameObject powerGemEffect;

	public bool EnableOnceOnlyAnim = false;

	public AnimationClip appearAnimOnceOnly;	// used once when gem is first on screen
	public AnimationClip appearAnim;	// used whenever gem is on screen
	public AnimationClip aliveAnim;	// while gem is idle
	public AnimationClip removeAnim;	// when gem should be removed

	[HideInInspector]
	public BombWarning m_BombWarning;
	
	void Awake()
	{
		// Registers the inspector clips on the Animation component under their own names if they
		// are absent, so they can be played by name.
		if (animation != null)
		{
			if (appearAnim != null && animation.GetClip(appearAnim.name) == null)
			{
				animation.AddClip(appearAnim, appearAnim.name);
			}
			if (aliveAnim != null && animation.GetClip(aliveAnim.name) == null)
			{
				animation.AddClip(aliveAnim, aliveAnim.name);
			}
			if (removeAnim != null && animation.GetClip(removeAnim.name) == null)
			{
				animation.AddClip(removeAnim, removeAnim.name);
			}
		}
		
		m_BombWarning = GetComponent<BombWarning>();

		// Set inactive on Awake

		makeDeactive();
	}

	void Start()
	{
	}
	
	/// <summary>
	/// Resets removal and movement state so a used gem can be reused, and marks it in use.
	/// </summary>
	public void InitGem()
	{
		m_bRemoved = false;
		m_bToRemove = false;
		m_bRemoveStarted = false;

		m_bUsed = true;

		UserMoved = false;

		moves.Clear();
				
		transform.localScale = Vector3.one;
	}
	
	public void makeActive()
	{
		makeActive(false);
	}

	public void makeActive(bool bUseInitialAnim)
	{
		InitGem();

		gameObject.active = true;
		
		if (gemModel != null)
		{
			// The static use3DGems picks between the model and the flat image for the gem.
			gemModel.active = use3DGems;
		}
		if (gemImage != null)
		{
			gemImage.active = !use3DGems;
		}
		// always turn off by default, able to turn on later
		if (powerGemEffect != null)
		{
			powerGemEffect.SetActiveRecursively(false);
		}

		bool bInitial = bUseInitialAnim;
		
		// UpdateCodeAnim handles both appear modes the same way: they switch to Alive on the next
		// update through eventAppeared.
		eCodeAnim anim = bInitial ? eCodeAnim.AppearInitial : eCodeAnim.Appear;
		
		PlayCodeAnim(anim);
	}
	
	public void makeDeactive()
	{
		gameObject.SetActiveRecursively(false);
		
		m_bUsed = false;
	}

	// Update is called once per frame
	void Update()
	{
		// Captured before the pause check so it stays current while paused.
		wasAnimating = isAnimating();

		if (Globals.GamePaused)
			return;

		if (moves.Count > 0)
		{
			float dist;
			float delay = moves[0].fDelay;
			// The head move first counts down its delay, and only then does the gem swim toward
			// its target. It moves at most maxSwimSpeed units per second in x and y, with z left
			// alone. Example: maxSwimSpeed 50 at 0.02 seconds per frame allows 1 unit per frame.
			if (delay <= 0.0f)
			{
				float maxMove = maxSwimSpeed * Time.deltaTime; 

				moveDist = moves[0].v - transform.position;
				moveDist.z = 0;
				
				dist = moveDist.magnitude;
				if (dist > maxMove)
				{
					moveDist.Normalize();
					moveDist *= maxMove;
				}
				
				transform.position += moveDist;

				// dist is measured before this frame's step. So the move is dropped, with the
				// clink for delayed moves, on the frame after the gem arrives.
				if (dist <= 0.0001f)
				{
					if (sfxScript != null && moves[0].bChink == true)
					{
						sfxScript.playClink();
					}

					moves.RemoveAt(0);

				}
			}
			else
			{
				delay -= Time.deltaTime;
				moves[0].fDelay = delay;
			}			
		}

		UpdateCodeAnim();

		// Removal runs alongside any remaining moves. After fDyingTime seconds, 0.35 by default,
		// the gem deactivates itself and clears m_bUsed.
		if (m_bToRemove)
		{
			if (!m_bRemoveStarted)
			{
				PlayCodeAnim(eCodeAnim.Remove);
				m_bRemoveStarted = true;
			}

			m_fRemoveTime += Time.deltaTime;
			if (m_fRemoveTime > fDyingTime)
			{
				m_bRemoved = true;

				makeDeactive();
			}
		}
	}
	
	public void eventAppeared()
	{
		if (!m_bToRemove && (aliveAnim != null))
		{

			// appear anim done, change to alive animation
			
			PlayCodeAnim(eCodeAnim.Alive);
		}				
	}
	
	/// <summary>
	/// Delayed moves play a clink on arrival; the undelayed overload below is silent.
	/// </summary>
	public void moveTo(Vector3 pos, float fDelay)
	{
		MoveData newMove = new MoveData();
		
		newMove.v = pos;
		newMove.fDelay = fDelay;
		newMove.bChink = true;
		
		moves.Add(newMove);
	}

	public void moveTo(Vector3 pos)
	{
		MoveData newMove = new MoveData();
	
		newMove.v = pos;
		newMove.fDelay = 0.0f;
		newMove.bChink = false;
		
		moves.Add(newMove);
	}

	public bool isMoving()
    {
        return moves.Count > 0;
    }

    public bool isDead()
    {
        return m_bToRemove || m_bRemoved;
    }
	
	/// <summary>
	/// Dying and removed gems count as animating, so a removed gem reports true until InitGem
	/// clears its flags.
	/// </summary>
	public bool isAnimating()
	{
		return moves.Count > 0 || m_bToRemove || m_bRemoved;
	}
	
	public void setToRemove()
	{
		m_bToRemove = true;
		m_fRemoveTime = 0;
	}
	
	public bool isToRemove()
	{
		return m_bToRemove;
	}
	
	public bool isRemoved()
	{
		return m_bRemoved;
	}
	
	/// <summary>
	/// Rocks never match. Equal types match when they are normal, or when specials are allowed.
	/// With specials allowed, a special matches any normal type in either order, but two different
	/// specials never match. Types ordered at or after SpecialGem in GemType are treated as special
	/// here.
	/// </summary>
	public static bool CanMatchWith(GemType gemType, GemType testType, bool bUseSpecials)
	{
		if (gemType == GemType.Rock || testType == GemType.Rock)
			return false;
		
		if (gemType == testType)
		{
			if (gemType < GemType.SpecialGem || bUseSpecials)
			{
				return true;
			}
		}
		
		if (bUseSpecials && 
			gemType >= GemType.SpecialGem &&
			testType < GemType.SpecialGem)
		{
			return true;
		}
		
		if (bUseSpecials &&
			gemType < GemType.SpecialGem &&
			testType >= GemType.SpecialGem)
		{
			return true;
		}
		
		return false;
	}
	
	public bool isPowerGem()
	{
		return gemType == GemType.Power;
	}
	
	public bool isLazerGem()
	{
		return gemType == GemType.Lazer;
	}

	public bool isHyperGem()
	{
		return gemType == GemType.Hyper;
	}
	
	public bool isBomb()
	{
		return gemType == GemType.Bomb;
	}
	
	public bool isRock()
	{
		return gemType == GemType.Rock;
	}
	
	/// <summary>
	/// Bomb is excluded, although other types ordered from SpecialGem count as special.
	/// </summary>
	public bool isSpecial()
	{
		return gemType >= GemType.SpecialGem && gemType != GemType.Bomb;
	}

	public bool isGem()
	{
		return gemType >= GemType.Gem0 && gemType <= GemType.LastNormalGem;
	}
	
	public bool isMoveable()
	{
		return !(gemType == GemType.Rock);
	}

	void PlayCodeAnim(eCodeAnim anim)
	{
		m_codeAnim = anim;
		m_animTimer = 0.0f;
	}
	
	void UpdateCodeAnim()
	{
		bool bApply = false;
		m_animTimer += Time.deltaTime;
		
		Vector3 v = new Vector3(0,0,0); 
		float scale = 1; 
		
		switch (m_codeAnim)
		{
		case eCodeAnim.None:
			break;
			
		case eCodeAnim.AppearInitial:
			eventAppeared();
			break;
		case eCodeAnim.Appear:
			eventAppeared();
			break;
		case eCodeAnim.Alive:
			// Idle wobble about z: 0.5π radians per second gives one sine cycle every 4 seconds,
			// swinging up to 6.6 degrees either side.
			float t = m_animTimer * 0.5f * Mathf.PI;
			float z = Mathf.Sin(t) * (5.5f*1.2f);
			
			v.z = z;
			
			bApply = true;
			break;
		case eCodeAnim.Remove:
			break;
		}
		
		if (bApply)
		{
			gameObject.transform.localRotation = Quaternion.Euler(v);
		}
	}
	
	public class MoveData
	{
		public float fDelay;
		public Vector3 v = new Vector3();
		public bool bChink;
	}
	
    /// <summary>
    /// Shared by every gem and read in makeActive, so a change affects only gems activated
    /// afterwards.
    /// </summary>
    public static bool use3DGems = false;

    /// <summary>
    /// Reused each frame by Update for the step toward the current target.
    /// </summary>
    Vector3 moveDist = new Vector3();
}
