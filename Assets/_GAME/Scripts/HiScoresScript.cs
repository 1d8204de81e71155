using UnityEngine;

/// <summary>
/// The HiScores panel: the online table of story mode, where the days are posted, of all time or of today,
/// fetched when the panel is entered. Ten rows of rank, name and score, the player's own row
/// marked; its drag area pages the table up and down and scrolls it.
/// </summary>
public class HiScoresScript : MonoBehaviour
{
	public TextMesh[] m_Ranks;
	public TextMesh[] m_Names;
	public TextMesh[] m_Scores;
	public GameObject m_PlayerRowMarker;
	public TextMesh m_TableTitle;

	private HiScoreTableData m_TodaysTable;
	private HiScoreTableData m_Table;
	private bool m_bTodays = false;

	// Every day is played in story mode and its score posted to that table
	private const Settings.GameModes Mode = Settings.GameModes.StoryMode;

	/// <summary>
	/// The global table is built anew when none exists or another panel owns it. Today's table is
	/// built only in that same branch, so it exists whenever this panel owns the global one.
	/// </summary>
	private void OnEnterPanel()
	{
		int mode = (int)Mode;
		if (Settings.hiScoreTables[mode] == null || Settings.hiScoreTables[mode].owner != this)
		{
			Settings.hiScoreTables[mode] = new HiScoreTableDataGlobal("hiscores_all", this);
			Settings.hiScoreTables[mode].LevelName = Mode.ToString();
			m_TodaysTable = new HiScoreTableDataTodays("hiscores_today", this);
			m_TodaysTable.LevelName = Mode.ToString();
		}
		ShowTable();
	}

	private void ShowTable()
	{
		m_Table = m_bTodays ? m_TodaysTable : Settings.hiScoreTables[(int)Mode];
		m_TableTitle.text = LocalizationSystem.getSingleton.getLocalizedString(m_Table.title);
		// Clearing the scores leaves every row blank until update() in Update reports the new
		// fetch, so the other table's rows never show under this title.
		m_Table.scores = null;
		m_Table.updateScores(true);
		ShowRows();
	}

	void Update()
	{
		if (m_Table != null && m_Table.update())
		{
			ShowRows();
		}
	}

	private void ShowRows()
	{
		// The marker is hidden first, so it shows only when the player's rank falls in one of the
		// visible rows.
		m_PlayerRowMarker.SetActiveRecursively(false);
		for (int row = 0; row < m_Names.Length; ++row)
		{
			// rank is the position in the whole table; index is the position in the fetched block
			// that starts at firstIndex. For example, currentIndex 20, firstIndex 15 and row 3
			// give rank 23 and index 8, shown as 24.
			int rank = m_Table.currentIndex + row;
			int index = rank - m_Table.firstIndex;
			bool bShown = (m_Table.scores != null) && (index >= 0) && (index < m_Table.scores.Length);

			m_Ranks[row].text = bShown ? (rank + 1).ToString() : string.Empty;
			m_Names[row].text = bShown ? m_Table.scores[index].name : string.Empty;
			m_Scores[row].text = bShown ? m_Table.scores[index].score0.ToString() : string.Empty;

			if (bShown && rank == m_Table.userIndex)
			{
				m_PlayerRowMarker.SetActiveRecursively(true);
				Vector3 pos = m_PlayerRowMarker.transform.position;
				pos.y = m_Names[row].transform.position.y;
				m_PlayerRowMarker.transform.position = pos;
			}
		}
	}

	// From the table's drag area
	private void Up()
	{
		if (m_Table != null && m_Table.Up(m_Names.Length))
		{
			ShowRows();
		}
	}

	private void Down()
	{
		if (m_Table != null && m_Table.Down(m_Names.Length))
		{
			ShowRows();
		}
	}

	private void scrollTable(Vector3 delta)
	{
		// Dragging upward (positive y) moves one row down the table; dragging downward moves one
		// row up.
		if (m_Table != null && ((delta.y > 0.0f) ? m_Table.Down(1) : m_Table.Up(1)))
		{
			ShowRows();
		}
	}

	//Menu Item functions
	private void OnTodays(FrontEndItem item)
	{
		m_bTodays = !m_bTodays;
		ShowTable();
	}
}
