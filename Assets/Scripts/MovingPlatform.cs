/*
 * Moves a frozen fish block, set up from a GridItem, one cell at a time along a single grid row,
 * reversing at the edges and at rocks. Init places it on the board. For an off-board position, it
 * waits out its start delay and enters through PlatformEnteringView. UpdatePlatform releases the
 * cell just left once no platform gem is still moving, reverses if needed, and calls Move for the
 * next step. CellDestroyed removes cells as they are broken and thaws the fish.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform
{
	private GameScript					m_GameScript;
	private int							m_GridSize;
	private GridItem					m_GridItem;

	private bool						m_bActive;
	private bool						m_bDestroyed;
	private bool						m_bChangedDirection;

	private int							m_MoveDir;
	private List<CellScript>			m_Cells;
	private CellScript					m_LeavingCell;

	private float						m_fStartDelay;

	public bool		IsActive
	{
		get { return m_bActive; }
	}
	public int		MoveDir
	{
		get { return m_MoveDir; }
	}
	public bool		IsMoving
	{
		get
		{
			for (int i=m_Cells.Count-1 ; i>=0 ; --i)
			{
				if (m_Cells[i].gem != null && m_Cells[i].gem.isMoving())
				{
					return true;
				}
			}

			return false;
		}
	}
	public bool		StartsOffscreen
	{
		// True for a platform that begins off the board and has not yet entered it.
		get { return m_GridItem != null && m_Cells.Count == 0; }
	}

	public void Init(GridItem item, int gridSize, GameScript gameScript)
	{
		m_GameScript = gameScript;
		m_GridSize = gridSize;
		m_bActive = false;
		m_bDestroyed = false;
		m_Cells = new List<CellScript>();
		m_GridItem = null;
		m_fStartDelay = 0;
		m_bDestroyed = false;

		if (item.Type == GridItem.eType.IceBlockFish)
		{
			m_GridItem = item;

			if (item.GridPosX >= 0 && item.GridPosX < m_GridSize)
			{
				// A platform in the left half moves right, otherwise left. Example: gridSize 8 and
				// GridPosX 2 give 2 < 4, so +1. GridPosY counts from the other side, hence
				// gridSize-1-GridPosY.
				m_MoveDir = (item.GridPosX < (gridSize >> 1)) ? 1 : -1;
				CellScript cell = gameScript.getCell(item.GridPosX,gridSize-1-item.GridPosY);
				gameScript.AddFrozenFish(cell, item.Index);
				cell.Platform = this;
				cell.isBlocked = true;
				m_Cells.Add(cell);
				m_bActive = true;
			}
			else
			{
				// Off-board platforms head toward the board and wait StartTime seconds before they
				// may enter.
				m_MoveDir = (item.GridPosX < 0) ? 1 : -1;
				m_fStartDelay = item.StartTime;
				m_bActive = false;
			}
		}
	}

	public bool PlatformEnteringView(CellScript entryCell)
	{
		// Enters only after the start delay has run out and only into an empty entry cell. The
		// placement below runs only if AddFrozenFish put a gem into the cell.
		if (!m_bActive && !m_bDestroyed && m_fStartDelay <= 0 && entryCell.gem == null)
		{
			m_bActive = true;
			m_bChangedDirection = false;
			m_Cells.Clear();
			m_GameScript.AddFrozenFish(entryCell, m_GridItem.Index);

			if (entryCell.gem != null)
			{
				// Squash the piece at the edge to fit onto the newly created platform cell
				entryCell.Platform = this;
				entryCell.isBlocked = true;
				m_Cells.Add(entryCell);
				CellScript adjCell = m_GameScript.getCell(entryCell.x+m_MoveDir,entryCell.y);
				Vector3 offset = adjCell.transform.position - entryCell.transform.position;
				// The gem starts one cell outside the grid, opposite the move direction, and swims
				// into the entry cell.
				entryCell.gem.transform.position = entryCell.transform.position - offset;
				entryCell.gem.moveTo(entryCell.transform.position);
				return true;
			}
		}

		return false;
	}

	public void Move(CellScript platformCell, CellScript freeAdjCell)
	{
		// Only one step at a time: the previous leaving cell must be released first, and the
		// target must be empty.
		if (m_LeavingCell != null || freeAdjCell.gem != null)
		{
			return;
		}

		CellScript cell = freeAdjCell;
		int x = cell.x-m_MoveDir;
		int y = cell.y;
		// Shifts gems one cell in m_MoveDir, starting at the front and walking back while cells
		// belong to this platform. Example: a platform on x 2 and 3 moving +1 moves the gem at 3
		// into 4, then the gem at 2 into 3, and stops at x 1.
		do
		{
			cell.Platform = this;
			cell.gem = platformCell.gem;
			platformCell.gem = null;
			cell.gem.moveTo(cell.transform.position);
			cell.isBlocked = true;
			m_Cells.Add(cell);

			cell = platformCell;
			x -= m_MoveDir;
			platformCell = m_GameScript.getCell(x,y);
		} while (platformCell != null && platformCell.Platform == this);

		// The trailing cell is emptied but stays blocked as m_LeavingCell until the gems stop
		// swimming.
		m_Cells.Remove(cell);
		m_LeavingCell = cell;

		SoundUtil.PlaySFX(m_GameScript.m_Sounds.m_FrozenFishMoves);
	}

	public void UpdatePlatform()
	{
		if (m_bDestroyed)
		{
			return;
		}

		// An inactive platform only counts down its start delay; a destroyed one does nothing.
		if (!m_bActive)
		{
			// Still waiting for the first platform cell to appear back on screen?
			if (m_fStartDelay >= 0.0f)
			{
				m_fStartDelay -= Time.deltaTime;
			}
			return;
		}

		// Are some of the platform's pieces moving? Or about to move?
		bool bPieceMoving = false;
		int minX = 999;
		int maxX = -1;
		for (int i=m_Cells.Count-1 ; i>=0 ; --i)
		{
			if (m_Cells[i].gem != null && m_Cells[i].gem.isMoving())
			{
				bPieceMoving = true;
			}

			int cellPosX = m_Cells[i].x;
			minX = Mathf.Min(minX, cellPosX);
			maxX = Mathf.Max(maxX, cellPosX);
		}

		// Nothing changes while any platform gem is still swimming.
		if (!bPieceMoving)
		{
			if (m_LeavingCell != null)
			{
				m_LeavingCell.Platform = null;
				m_LeavingCell.isBlocked = false;
				m_LeavingCell = null;
				m_bChangedDirection = false;
			}

			// Check to make sone that the platform can still move!
			bool bJustChangedDirection = false;

			int posY = m_Cells[0].y;
			// m_bChangedDirection blocks a second reversal before the next step completes. A
			// reversal uses up this update, and the move happens on a later one.
			if (m_LeavingCell == null && !m_bChangedDirection)
			{
				if (m_MoveDir == -1)
				{
					CellScript cell = m_GameScript.getCell(minX-1,posY);
					if (minX == 0 || (cell != null && cell.gem != null && cell.gem.isRock()))
					{
						m_MoveDir = -m_MoveDir;
						m_bChangedDirection = true;
						bJustChangedDirection = true;
					}
				}
				else
				{
					CellScript cell = m_GameScript.getCell(maxX+1,posY);
					if (maxX == (m_GridSize-1) || (cell != null && cell.gem != null && cell.gem.isRock()))
					{
						m_MoveDir = -m_MoveDir;
						m_bChangedDirection = true;
						bJustChangedDirection = true;
					}
				}
			}

			// Move one square and start swimming
			if (!bJustChangedDirection && !m_GameScript.IsResettingBoard())
			{
				// Moves only into an empty, unblocked cell, and not while the board is being
				// reset.
				CellScript adjCell = m_GameScript.getCell(m_MoveDir == -1 ? minX-1 : maxX+1,posY);
				if (adjCell != null && adjCell.gem == null && !adjCell.isBlocked && !adjCell.isBlocked2)
				{
					CellScript platformCell = m_MoveDir == -1 ? m_Cells[0] : m_Cells[m_Cells.Count-1];
					Move(platformCell, adjCell);
				}
			}
		}
	}

	/// <summary>
	/// releasedFishIndex stays -1 if the cell was not part of this platform; otherwise the fish is
	/// thawed there and its index returned. Losing the last cell destroys the platform, and
	/// UpdatePlatform and PlatformEnteringView then do nothing.
	/// </summary>
	public void CellDestroyed(CellScript cell, out int releasedFishIndex)
	{
		releasedFishIndex = -1;

		cell.Platform = null;
		cell.isBlocked = false;

		if (m_Cells.Remove(cell))
		{
			releasedFishIndex = m_GridItem.Index;
			m_GameScript.AddThawedFish(cell, m_GridItem.Index);

			if (m_Cells.Count == 0)
			{
				m_bDestroyed = true;
				m_bActive = false;
			}
		}
	}
}
