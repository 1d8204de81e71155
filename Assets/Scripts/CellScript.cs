/*
 * Holds one grid cell: its position, the gem it contains, and particle effects for bubbles and
 * explosions. It also keeps per-row bit masks that record which special gems affect the rows
 * running through the cell.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CellScript : MonoBehaviour
{
	public enum MoveHint
	{
		none,
		left,
		right,
		up,
		down
	}

	[HideInInspector]
	public GemScript gem; // The gem contained within this cell

	public ParticleEmitter bubblesEffect; // The bubbles coming off the gem
	public ParticleEmitter explodeEffect; // The explosion of the gem
	public ParticleEmitter explodeBubblesEffect; // The bubbles from the explosion
	
	[HideInInspector]
	public int x;

	[HideInInspector]
	public int y;

	[HideInInspector]
	public int rowCount;

	[HideInInspector]
	public int rowLength = -1;

	/// <summary>
	/// Only the first rowCount entries are read or written by the mask methods below.
	/// </summary>
	[HideInInspector]
	public GemRow[] rows = new GemRow[4];

	[HideInInspector]
	public bool isValid = true;

	[HideInInspector]
	public bool isBlocked;

	/// <summary>
	/// AquaGrabAnim sets this flag on cells cleared by its upward grabber and clears it when that
	/// animation ends.
	/// </summary>
	[HideInInspector]
	public bool isBlocked2;
	
	[HideInInspector]
	public MoveHint hint;

	[HideInInspector]
	public MovingPlatform m_Platform;
	
	public MovingPlatform Platform
	{
		get
		{
			return m_Platform;
		}
		set
		{
			m_Platform = value;
		}
	}

	// Use this for initialization
	void Start()
	{
		if (bubblesEffect != null)
		{
			bubblesEffect.enabled = false;
		}
	}
	
	public GemScript addGem(GemScript gemObj)
	{
		// Add new gem here
		gem = gemObj;
		// Snaps the gem to the cell's world position. Any gem previously held is simply replaced
		// in this field.
		gem.transform.position = transform.position;
		return gem;
	}
	
	public void triggerBubbles()
	{
		// Bubbles play only while the cell holds a gem; clearing the particles first restarts the
		// effect instead of adding to it.
		if (gem != null && bubblesEffect != null)
		{
			bubblesEffect.ClearParticles();
			bubblesEffect.enabled = true;
			bubblesEffect.Emit();
		}
	}

	public void triggerExplosion()
	{
		if (gem != null)
		{
			if (explodeEffect != null)
			{
				explodeEffect.ClearParticles();
				explodeEffect.enabled = true;
				explodeEffect.Emit();
			}

			if (explodeBubblesEffect != null)
			{
				explodeBubblesEffect.ClearParticles();
				explodeBubblesEffect.enabled = true;
				explodeBubblesEffect.Emit();
			}
		}
	}

	/// <summary>
	/// Returns true if any of the first rowCount rows shares a bit with mask; with rowCount 0 it
	/// returns false.
	/// </summary>
	public bool hasSpecialGemInSameRow(int mask)
	{
		for (int i = 0; i < rowCount; i++)
		{
			if((rows[i].mask & mask) != 0)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// ORs the bits into every tracked row, so a later hasSpecialGemInSameRow with any of these
	/// bits returns true.
	/// </summary>
	public void setSpecialGemInSameRow(int mask)
	{
		for (int i = 0; i < rowCount; i++)
		{
			rows[i].mask |= mask;
		}
	}
}
