/*
 * Keeps the running score and shows it on a TextMesh only when it changes. Row scores come from
 * the run length plus a cascade bonus, scaled by a per-level multiplier. Level-up thresholds grow
 * by the same multiplier, and star ratings compare the total against the current level's star
 * scores.
 */
using UnityEngine;


public class GameScoringScript : MonoBehaviour {
	public TextMesh scoreText;
	
	/// <summary>
	/// Indexed directly by run length, so runLength must be from 0 to 8.
	/// </summary>
	public int[] runLengthScore =  new int[] {10, 10, 10, 10, 20, 30, 50, 100, 250};
	/// <summary>
	/// Cascade counts past the end of this table reuse its last value, 200.
	/// </summary>
	public int[] cascadeScores = new int[] {0, 0, 10, 20, 30, 50, 70, 100, 150, 200};
	
	public float levelMultiplierIncrease = 0.5f;
	public int levelUpScore = 1000;

	int totalScore = 0;
	int lastScore = 0;

	float prevLevelUpScore = 0.0f;
	float nextLevelUpScore = 0.0f;
	
	// Update is called once per frame
	void Update () {
		if(lastScore != totalScore) {
			if(scoreText != null) {
				// The "0,0" format inserts group separators, for example 1234567 becomes
				// 1,234,567, and pads small values to two digits, so 0 shows as $00.
				scoreText.text = "$" + totalScore.ToString("0,0");
			}
			lastScore = totalScore;
		}
	}
	
	public int getTotalScore () {
		return totalScore;
	}
	
	public void reset() {
		// Setting -1 forces Update to redraw the text even though the new total is 0.
		lastScore = -1;
		totalScore = 0;
		prevLevelUpScore = 0.0f;
		nextLevelUpScore = levelUpScore;
		TimeBonus = 0;
		GadgetBonus = 0;
	}
	
	public void levelUp (int level) {
		// Example with the defaults: reset sets the next threshold to 1000; levelUp(1) then moves
		// the previous threshold to 1000 and the next to 1000 + 1.5 * 1000 = 2500.
		prevLevelUpScore = nextLevelUpScore;	
		nextLevelUpScore += getLevelUpScore(level);
	}
	
	public float getLevelUpProgress () {
		float levelup = nextLevelUpScore - prevLevelUpScore;
		// Gives the fraction through the current band, for example a total of 1750 between 1000
		// and 2500 gives 0.5. It can exceed 1 until levelUp is called.
		float progress = (totalScore - prevLevelUpScore ) / levelup;
		return progress;
	}
	
	public bool testForLevelUp () {
		if(totalScore >= nextLevelUpScore) {
			return true;
		}
		
		return false;
	}
	
	float getLevelMultiplier (int level) {
		return 1.0f + level * levelMultiplierIncrease;
	}
	
	int getCascadeScore (int cascadeCount) {
		if(cascadeCount < cascadeScores.Length) {
			return cascadeScores[cascadeCount];
		}
		return cascadeScores[cascadeScores.Length - 1];
	}
	
	int getRowScore (int runLength, int cascadeCount) {
		int score = runLengthScore[runLength];
		score += getCascadeScore(cascadeCount);
		
		return score;
	}

	public int DaysCatchScore
	{
		get { return totalScore; }
	}

    public int TimeBonus { get; set; }

    public int GadgetBonus { get; set; }
	
	public int addScore(int score) {
		totalScore += score;
		
		return score;
	}

	public int addRowScore (int runLength, int cascadeCount, int level) {
		float multiplier = getLevelMultiplier(level);
		int score = getRowScore(runLength, cascadeCount);
		// Example: run length 4 (20) with cascade 3 (20) at level 2 (multiplier 2.0) gives 80; the
		// cast drops any fraction.
		score = (int) (score * multiplier);
		totalScore += score;
		
		return score;
	}
	
	public int getLevelUpScore (int level) {
		int levelup = (int)(getLevelMultiplier(level) * levelUpScore);
		
		return levelup;
	}

    public int GetNumStars(bool bIncludeBonuses)
    {
        int numStars = 0;
        // This local hides the field so that bonuses can be added without changing the stored
        // total.
        int totalScore = DaysCatchScore;
        if (bIncludeBonuses)
        {
            totalScore += GadgetBonus + TimeBonus;
        }
        if (totalScore >= Settings.CurrentLevel.Star3Score)
        {
            numStars = 3;
        }
        else if (totalScore >= Settings.CurrentLevel.Star2Score)
        {
            numStars = 2;
        }
        else if (totalScore >= Settings.CurrentLevel.Star1Score)
        {
            numStars = 1;
        }
        return numStars;
    }
}
