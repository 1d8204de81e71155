/*
 * Restricts the global online score table to today's scores by setting bTodaysOnly in the
 * constructor.
 */
using UnityEngine;

public class HiScoreTableDataTodays : HiScoreTableDataGlobal
{
	public HiScoreTableDataTodays( string title, MonoBehaviour obj) : base(title, obj)
	{
		bTodaysOnly = true;
	}	
}
