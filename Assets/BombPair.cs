/*
 * Tracks two cells whose bomb gems share one countdown. IsTimeToExplode is meant to be polled once
 * per frame, because each call subtracts that frame's time and reports true once the timer drops
 * below zero.
 */
using UnityEngine;

public class BombPair
{
	public CellScript m_Cell0;
	public CellScript m_Cell1;
	float m_fTimer;
	
	public BombPair()
	{
	}	
	
	public bool IsInUse()
	{
		return m_Cell0 != null;
	}
	
	public void Init(CellScript cell0, CellScript cell1, float fTimeToExplosion)
	{
		m_Cell0 = cell0;
		m_Cell1 = cell1;
		
		m_fTimer = fTimeToExplosion;
	}
	
	public void Clear()
	{
		m_Cell0 = m_Cell1 = null;
	}

	
	public bool IsTimeToExplode()
	{
		if(m_Cell0 != null)
		{
			// If either gem is gone, is no longer a bomb or is animating, the pair is cleared; it
			// then stops counting and IsInUse returns false.
			if(m_Cell0.gem == null || m_Cell0.gem.isBomb() == false || m_Cell0.gem.isAnimating() ||
			   m_Cell1.gem == null || m_Cell1.gem.isBomb() == false || m_Cell1.gem.isAnimating())
			{
				Clear();
			}
			else
			{
				m_fTimer -= Time.deltaTime;
				
				return (m_fTimer < 0f);
			}
		}
		
		return false;
	}
}
