using UnityEngine;

public class HiScoreTableData
{
    public MonoBehaviour owner;
    public string title = string.Empty;
    public string LevelName = "Arcade";
    public HiScoreData[] scores; // the data extracted from the server/cache
    public int firstIndex; // the index of the first score in the array
    public int currentIndex; // the displayed location
    public int userIndex; // the user's location
    public int numToDisplay = 10; // how many to display
    public int totalScores; // the total from the server
    public int desiredIndex;
    public bool bGettingScores = false; // are we getting scores from the server


    public HiScoreTableData()
    {

    }
    public HiScoreTableData(string _title, MonoBehaviour _owner)
    {
        title = _title;
        owner = _owner;
    }

    public virtual void updateScores(bool bJumpToProfile)
    {

    }

    public virtual bool update()
    {
        return (false);
    }

    public virtual bool Up(int step)
    {
        if (scores == null)
        {
            updateScores(true);
            return (false);
        }
        // At the top, desiredIndex keeps its previous value and is only clamped to 0 below.
        if (currentIndex > 0)
        {
            desiredIndex = currentIndex - step;
        }
        if (desiredIndex < 0)
        {
            desiredIndex = 0;
        }
        numToDisplay = step;
        // When a fetch is needed, currentIndex stays put and false is returned.
        if (isNewDataNeeded())
        {
            updateScores(false);
            return (false);
        }
        currentIndex = desiredIndex;
        return (true);
    }
    
    public virtual bool Down(int step)
    {
        if (scores == null)
        {
            updateScores(true);
            return (false);
        }

        // A step past totalScores leaves desiredIndex unchanged.
        if ((currentIndex + step) < totalScores)
        {
            desiredIndex = currentIndex + step;
        }
        numToDisplay = step;
        if (isNewDataNeeded())
        {
            updateScores(false);
            return (false);
        }
        currentIndex = desiredIndex;
        return (true);
    }

    protected bool isNewDataNeeded()
    {
        // Data is needed unless the cached window [firstIndex, firstIndex + scores.Length) covers
        // the whole requested page, e.g. firstIndex 20, 30 cached, desiredIndex 45, numToDisplay
        // 10 gives 55 > 50, so fetch.
        if (scores == null || desiredIndex < firstIndex || (desiredIndex + numToDisplay) > (firstIndex + scores.Length))
        {
            return (true);
        }
        return (false);
    }

    public virtual int addScore(HiScoreData score)
    {
        for (int i = 0; i < scores.Length;++i )
        {
            // Using >= places a tied score ahead of the existing one; -1 means it ranks below
            // every entry.
            if( score.score0 >= scores[i].score0 )
            {
                insertScore(i,score);
                return (i);
            }
        }
        return (-1);
    }
    //
    // hi scores are sorted high to low, so insert the score
    // shifting the rest over one and roll off the last one
    //
    public virtual void insertScore(int index, HiScoreData score)
    {
        if (index >= 0 && index < scores.Length)
        {
            // Copy from the end backwards so no entry is overwritten before it moves.
            for (int i = scores.Length - 1; i > index; i--)
            {
                setScore(i, scores[i - 1]);
            }
            setScore(index, score);
        }
    }
    // override this in case the UI needs update...replacing the parent string e.g.
    public virtual void setScore(int index, HiScoreData score)
    {
        scores[index] = score;
    }
}
