/*
 * Loads one page of online high scores through a coroutine run on the owning MonoBehaviour, and
 * update() reports once when the result has arrived. getOnLineScores clears scores and raises
 * bGettingScores before the request, then fills scores, totals and indices from HiScoreData after
 * it completes.
 */
using System.Collections;
using UnityEngine;

public class HiScoreTableDataGlobal : HiScoreTableData
{
	public bool bTodaysOnly = false;

	public HiScoreTableDataGlobal( string title, MonoBehaviour obj) : base(title, obj)
	{
	}
	
	public override bool update()
	{
		// True only once per fetch: the flag is raised while scores is null and cleared here once
		// scores is filled.
		if( bGettingScores && scores != null)
		{
			bGettingScores = false;
			
			return true;
		}
		
		return false;
	}

	public override void updateScores(bool bJumpToProfile)
	{
		if( owner != null)
		{
			owner.StartCoroutine( getOnLineScores(bJumpToProfile));
		}
	}
	
	private IEnumerator getOnLineScores( bool bJumpToProfile )
	{
		yield return new WaitForEndOfFrame();
		
		scores = null;
		
		bGettingScores = true;
		
		yield return new WaitForEndOfFrame();
		
		WWW www = null;
		
		// When jumping to the profile, an empty profile and this device's unique identifier are
		// sent; otherwise both are null.
		string profile = ( bJumpToProfile ) ? string.Empty : null;
		string device = ( bJumpToProfile ) ? SystemInfo.deviceUniqueIdentifier : null;
		int range = 250;
		// Rounds down to a 250-entry block, e.g. desiredIndex 612 requests from index 500.
		int index = (desiredIndex/range) * range;

		www = HiScoreData.getScoresWWW( Globals.GameName, LevelName, index, range, profile, device, bTodaysOnly);
		if( www != null)
		{
			yield return www;
		
			scores = HiScoreData.parseScores( www);
			
			totalScores = HiScoreData.totalScores;
			
			firstIndex = HiScoreData.firstScore;
			
			currentIndex = desiredIndex;
			
			if( bJumpToProfile ){
				userIndex = -1;
			}
			
			if( HiScoreData.profileScore != -1)
			{
				userIndex = HiScoreData.profileScore;
				
				// Rounds the user's position down to a multiple of 10, e.g. 47 gives 40.
				currentIndex = (userIndex ) / 10 * 10;
			}
			
			if( currentIndex < firstIndex)
			{
				currentIndex = firstIndex;
			}
			
		}
	}
}
