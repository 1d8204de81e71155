/*
 * Reveals every bomb gem on the grid one after another over m_fBombRevealDuration, fading each in
 * with its own copy of the alpha material. The component stays disabled until BeginAnim collects
 * the bombs and enables it. Update then drives UpdateAnim, which finishes m_fDelayAfterLastMine
 * seconds after the reveal period. ShowGameGems afterwards puts bombs back on the shared default
 * material and shows the other gems.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombsBobbingUpAnim : MonoBehaviour 
{
	// editor set
	public GemScript m_BombItem;
	public Material m_BombAlphaMaterial;
	public float m_fBombRevealDuration = 1.2f;
	public float m_fDelayAfterLastMine = 1.5f;

	// private
	GameScript m_GameScript;
	
	bool m_bBombBobUpAnim;
	List<CellScript> m_BombsToBobUp;
	int m_NextBombToBobUp;
	float m_fBombAnimTime;
	Material[] m_BombBobUpMaterials;
	Material m_BombDefaultMaterial;
	
	void Awake()
	{
		m_GameScript = GetComponent<GameScript>();
		m_BombDefaultMaterial = m_BombItem.gemImage.renderer.material;
		enabled = false;
	}
	
	void Update()
	{
		UpdateAnim();
	}

	void OnDestroy()
	{
		ReleaseMaterials();
	}
	
	void CreateMaterials()
	{
		ReleaseMaterials();

		// One material copy is made per pool slot, and the i-th bomb collected uses
		// m_BombBobUpMaterials[i], so each fading bomb animates its own alpha.
		int numMaterials = m_GameScript.PoolSize;
		m_BombBobUpMaterials = new Material[numMaterials];
		for (int i = 0; i < numMaterials; i++)
		{
			m_BombBobUpMaterials[i] = (Material)Object.Instantiate(m_BombAlphaMaterial);
		}
	}
	
	public void ReleaseMaterials()
	{
		if (m_BombBobUpMaterials != null)
		{
			foreach (Material mat in m_BombBobUpMaterials)
			{
				Destroy(mat);
			}
			m_BombBobUpMaterials = null;
		}
	}

	public void BeginAnim()
	{
		if (m_BombBobUpMaterials == null)
		{
			CreateMaterials();
		}

		m_BombsToBobUp = new List<CellScript>();
		
		int gridWidth = GameScript.gridSize;
		// Bombs are gathered column by column in index order, and within a column from the highest
		// row index down; this order is the order in which they surface.
		for (int col = 0; col < gridWidth; col++)
		{
			for (int row = gridWidth - 1; row >= 0; row--)
			{
				CellScript cell = m_GameScript.getCell(col, row);
				if (cell.gem != null && cell.gem.gemType == GemType.Bomb)
				{
					m_BombsToBobUp.Add(cell);
				}
			}
		}
		
		m_fBombAnimTime = 0f;
		m_NextBombToBobUp = 0;
		m_bBombBobUpAnim = true;
		enabled = true;
	}
	
	public bool IsAnimComplete()
	{
		return !m_bBombBobUpAnim;
	}
	
	public bool UpdateAnim()
	{
		if (!m_bBombBobUpAnim)
		{
			enabled = false;
			return true;
		}
		
		m_fBombAnimTime += Time.deltaTime;
		
		int numBombsToBobUp = m_BombsToBobUp.Count;
		// The +1 reveals the first bomb on the first frame. Example: with 4 bombs and a duration
		// of 1.2 s, at 0.3 s the count is (0.25 * 4) + 1 = 2. The Min keeps the index inside the
		// list, and with no bombs the loop never runs.
		int numBombedToBobUpByNow = (int)((m_fBombAnimTime / m_fBombRevealDuration) * numBombsToBobUp) + 1;
		numBombedToBobUpByNow = Mathf.Min(numBombedToBobUpByNow, numBombsToBobUp);
		for (int i = m_NextBombToBobUp; i < numBombedToBobUpByNow; i++)
		{
			GemScript gem = m_BombsToBobUp[i].gem;
			gem.gemImage.renderer.material = m_BombBobUpMaterials[i];
			AnimMaterialProperty animMat = gem.gemImage.GetComponent<AnimMaterialProperty>();
			animMat.SetAlpha(0f);
			animMat.enabled = true;
			gem.transform.localScale = Vector3.one;
			gem.makeActive(true);
			SoundUtil.PlaySFX(m_GameScript.m_Sounds.m_MineSurfacing);
		}
		m_NextBombToBobUp = numBombedToBobUpByNow;
		
		// With the default values, the animation ends once 1.2 + 1.5 = 2.7 s have elapsed; the
		// following call disables the component.
		float delayAfterLastMine = m_fBombAnimTime - m_fBombRevealDuration;
		if (delayAfterLastMine > m_fDelayAfterLastMine)
		{
			m_BombsToBobUp = null;
			m_bBombBobUpAnim = false;
		}
		
		return false;
	}

	public void ShowGameGems()
	{
		int gridWidth = GameScript.gridSize;

		for (int row = 0; row < gridWidth; row++)
		{
			for (int col = 0; col < gridWidth; col++)
			{
				CellScript cell = m_GameScript.getCell(col, row);
				if (cell.gem != null)
				{
					GemScript gem = cell.gem;
					if (gem.gemType == GemType.Bomb)
					{
						// Bombs were already shown during the animation, so they only need their
						// default material back and their alpha animation stopped.
						gem.gemImage.renderer.material = m_BombDefaultMaterial;
						AnimMaterialProperty animMat = gem.gemImage.GetComponent<AnimMaterialProperty>();
						animMat.enabled = false;
					}
					else
					{
						gem.makeActive(true);
					}
				}
			}
		}

	}
}
