using UnityEngine;

/// <summary>
/// Drives four grabbers out from a centre cell (left, right, down, up), removing gems in the cells
/// they pass. It deactivates itself once every grabber has stopped.
/// </summary>
public class AquaGrabAnim : MonoBehaviour 
{
	//constants
	const float m_fGrabberSpeed = 1200.0f;
	const float m_fClawDistOffsetX = 20.0f;
	const float m_fClawDistOffsetY = 20.0f;
	const float m_fGrabberDistMin = 15.0f;

	//editor set
	public GameObject[] m_Grabbers;
	public PlaneMesh[] m_Arms;
	
	[HideInInspector]
	public bool m_bUsed;

	//attached refs
	GameScript m_GameScript;
	CellScript m_CentreCell;
	float m_fCellSpacingX;
	float m_fCellSpacingY;

	enum eDir
	{
		Left,
		Right,
		Down,
		Up
	}
	
	class GrabberPos
	{
		public Vector3 m_vOriLocalPos;
		public Material m_RendererMaterial;

		public float m_fCurDist;
		public float m_fTargetDist;
		public bool m_bMoving;
		public int m_NumCellsRemoved;
		public int m_NumCellsToRemove;
	}
	GrabberPos[] m_GrabberPos;
	
	CellScript[] m_CellsBlocked;
	int m_NumCellsBlocked;
	
	void Awake()
	{
		MakeDeactive();
		
		// Only the up grabber adds entries here, one per gem it removes. UnblockCells clears them
		// all again.
		m_CellsBlocked = new CellScript[8];
		

		// Index order follows eDir: 0 Left, 1 Right, 2 Down, 3 Up. m_Grabbers and m_Arms need at
		// least four entries in that same order.
		m_GrabberPos = new GrabberPos[4];
		for(int i = 0; i < 4; i++)
		{
			m_GrabberPos[i] = new GrabberPos();
			m_GrabberPos[i].m_vOriLocalPos = m_Grabbers[i].transform.localPosition;
			
			m_GrabberPos[i].m_RendererMaterial = m_Arms[i].GetComponent<MeshRenderer>().material;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		//update grabbers
		
		float fGrabberMove = m_fGrabberSpeed * Time.deltaTime;
		
		int iNumMoving = 0;
		
		Vector3 vTemp = Vector3.one;
		Vector2 vUVOffset = Vector2.one;
		
		for(int i = 0; i < 4; i++)
		{
			GrabberPos g = m_GrabberPos[i];
			
			if(g.m_bMoving == false) continue;
			iNumMoving++;
			
			g.m_fCurDist += fGrabberMove;
			
			// Clamp to the target and stop. On the stopping frame the cell count snaps to
			// m_NumCellsToRemove, so rounding can never leave the last cells untouched.
			if(g.m_fCurDist > g.m_fTargetDist)
			{
				g.m_fCurDist = g.m_fTargetDist;
				g.m_bMoving = false;
			}
			
			//sign or either 1 or -1 based on if it is -ve or +ve dir
			int nSign = (i & 1) * 2 - 1;	//0 or 2 minus 1
			float fSign = nSign;
			
			//local pos of grabber
			Vector3 vLocalPos = g.m_vOriLocalPos;
			
			//cell to remove
			int cellCol = 0;
			int cellRow = 0;
			CellScript cell;
			
			// Horizontal grabbers. The number of cells passed is the distance rounded to the
			// nearest cell: with spacing 60 and distance 95, (95 + 30) / 60 = 2.
			if(i < 2)
			{
				//move grabber set move axis by current dist
				vLocalPos.x += fSign * g.m_fCurDist;
				
				//calc how many cell distance away it is
				cellCol = (int)((g.m_fCurDist + m_fCellSpacingX * 0.5f) / m_fCellSpacingX);
				
				//if not moving any more
				if(g.m_bMoving == false)
				{
					//just remove how many maximum cells passed
					cellCol = g.m_NumCellsToRemove;
				}
				
				cellRow = m_CentreCell.y;
				
				//remove cells up to what was reached in last update and what is reached now
				for(int j = g.m_NumCellsRemoved+1; j <= cellCol; j++)
				{
					// The loop starts after m_NumCellsRemoved, so across frames each cell is
					// visited once. Gems already marked for removal are skipped.
					int col = m_CentreCell.x + nSign * j;
					cell = m_GameScript.getCell(col, cellRow);
					
					//if exists
					if(cell != null && cell.isValid && cell.gem != null && cell.gem.isToRemove() == false)
					{
						//remove gem in cell
						m_GameScript.LazerRemoveGemAndRecurse(cell);
					}
				}
			}
			else
			{
				vLocalPos.y += fSign * g.m_fCurDist;
				
				//calc how many cell distance away it is
				cellRow = (int)((g.m_fCurDist + m_fCellSpacingY * 0.5f) / m_fCellSpacingY);
				
				//if not moving any more
				if(g.m_bMoving == false)
				{
					//just remove how many maximum cells passed
					cellRow = g.m_NumCellsToRemove;
				}
				
				cellCol = m_CentreCell.x;
				
				//remove cells up to what was reached in last update and what is reached now
				for(int j = g.m_NumCellsRemoved+1; j <= cellRow; j++)
				{
					int row = m_CentreCell.y + nSign * j;
					cell = m_GameScript.getCell(cellCol, row);
					
					//if exists
					if(cell != null && cell.isValid && cell.gem != null && cell.gem.isToRemove() == false)
					{
						//remove gem in cell
						m_GameScript.LazerRemoveGemAndRecurse(cell);
						
						//if up grabber
						if(i == 3)
						{
							// Cells under the up grabber stay blocked until the whole animation
							// ends.
							cell.isBlocked2 = true;
							m_CellsBlocked[m_NumCellsBlocked++] = cell;
						}
					}
				}
			}
			
			//update position
			m_Grabbers[i].transform.localPosition = vLocalPos;
			
			// Record progress so the next frame resumes at the following cell.
			g.m_NumCellsRemoved = (i < 2) ? cellCol : cellRow;
			
			//update scale of claws
			PlaneMesh arm = m_Arms[i];
			// Arm length follows the distance: at 54, (54 + 10) / 32 = 2. The texture scale is
			// matched so the texture repeats along the arm instead of stretching.
			float fScaleX = (g.m_fCurDist + 10.0f) / 32.0f;
			vTemp.x = fScaleX;
			arm.transform.localScale = vTemp;
			
			vUVOffset.x = fScaleX;
			g.m_RendererMaterial.mainTextureScale = vUVOffset;
		}
		
		// No grabber moved this frame. Release the blocked cells, then hide the object, which
		// stops Update.
		if(iNumMoving == 0)
		{
			UnblockCells();
			MakeDeactive();
		}
	}
	
	void UnblockCells()
	{
		//if cells have been blocked
		if(m_NumCellsBlocked != 0)
		{
			//for each las blocked cell
			for(int i = 0; i < m_NumCellsBlocked; i++)
			{
				//unblock them
				m_CellsBlocked[i].isBlocked2 = false;
			}
			
			m_NumCellsBlocked = 0;
		}
	}
	
	public void MakeDeactive()
	{
		gameObject.SetActiveRecursively(false);
		
		m_bUsed = false;
	}
	
	/// <summary>
	/// The four end cells must lie in line with cell and on their own side of it. Blocked cells
	/// left from an earlier run are released first.
	/// </summary>
	public void MakeActive(GameScript gameScript, CellScript cell, CellScript cellLeft, CellScript cellRight, CellScript cellDown, CellScript cellUp)
	{
		UnblockCells();
		gameObject.SetActiveRecursively(true);
		
		m_GameScript = gameScript;
		
		m_CentreCell = cell;
		
		Vector3 vCellPos = cell.transform.position;
		
		//set position
		transform.position = vCellPos;
		
		//find cell spacing
		int iCol = cell.x;
		int iRow = cell.y;
		
		// Takes the diagonal neighbour, stepping inward at column or row 0. Spacing is taken from
		// the coordinate differences.
		CellScript cell2 = gameScript.getCell(iCol + ((iCol > 0) ? -1 : 1), iRow + ((iRow > 0) ? -1 : 1));
		Vector3 vTemp = cell2.transform.position;
		
		float fCellSpacingX = Mathf.Abs(vTemp.x - vCellPos.x);
		float fCellSpacingY = Mathf.Abs(vTemp.y - vCellPos.y);
		
		m_fCellSpacingX = fCellSpacingX;
		m_fCellSpacingY = fCellSpacingY;
		
		GrabberPos grabPos;
		
		//find distances
		grabPos = m_GrabberPos[0];
		// World distance to the end cell, corrected by the grabber's resting offset, plus the claw
		// reach. A special or rock gem at the end makes the claw stop one cell short.
		grabPos.m_fTargetDist = (vCellPos.x - cellLeft.transform.position.x)
								+ grabPos.m_vOriLocalPos.x
								+ m_fClawDistOffsetX;
		
		if(cellLeft.gem != null && cellLeft.isValid)
		{
			if(cellLeft.gem.isSpecial() || cellLeft.gem.isRock())
			{
				grabPos.m_fTargetDist -= fCellSpacingX;
			}
		}
	
		// Cell count, not distance: centre x 5 and left x 2 give 3.
		grabPos.m_NumCellsToRemove = m_CentreCell.x - cellLeft.x;

		
		grabPos = m_GrabberPos[1];
		grabPos.m_fTargetDist = cellRight.transform.position.x - vCellPos.x
								- grabPos.m_vOriLocalPos.x
								+ m_fClawDistOffsetX;
		
		if(cellRight.gem != null && cellRight.isValid)
		{
			if(cellRight.gem.isSpecial() || cellRight.gem.isRock())
			{
				grabPos.m_fTargetDist -= fCellSpacingX;
			}
		}
	
		grabPos.m_NumCellsToRemove = cellRight.x - m_CentreCell.x;
		
		
		grabPos = m_GrabberPos[2];
		grabPos.m_fTargetDist = (vCellPos.y - cellDown.transform.position.y)
								+ grabPos.m_vOriLocalPos.y
								+ m_fClawDistOffsetY;
		
		if(cellDown.gem != null && cellDown.isValid)
		{
			if(cellDown.gem.isRock() || cellDown.gem.isSpecial())
			{
				grabPos.m_fTargetDist -= fCellSpacingY;
			}
		}
	
		grabPos.m_NumCellsToRemove = m_CentreCell.y - cellDown.y;
		
		
		grabPos = m_GrabberPos[3];
		grabPos.m_fTargetDist = cellUp.transform.position.y - vCellPos.y
								- grabPos.m_vOriLocalPos.y
								+ m_fClawDistOffsetY;
		
		if(cellUp.gem != null && cellUp.isValid)
		{
			if(cellUp.gem.isSpecial() || cellUp.gem.isRock())
			{
				grabPos.m_fTargetDist -= fCellSpacingY;
			}
		}
	
		grabPos.m_NumCellsToRemove = cellUp.y - m_CentreCell.y;
		

		for(int i = 0; i < 4; i++)
		{
			grabPos = m_GrabberPos[i];
			
			//zero current dist
			grabPos.m_fCurDist = 0.0f;
			grabPos.m_bMoving = true;
			
			//not too close!
			grabPos.m_fTargetDist = Mathf.Max(grabPos.m_fTargetDist, m_fGrabberDistMin);
			
			grabPos.m_NumCellsRemoved = 0;
		}
		
		// Update runs at once so the first step and removals happen in this same frame.
		m_bUsed = true;

		//update straight away
		Update();
	}
}
