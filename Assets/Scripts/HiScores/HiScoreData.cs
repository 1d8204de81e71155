/*
 * Holds one high-score record: a name, four integer scores and a data value. It moves that record
 * to and from a web score service and PlayerPrefs. postScore sends the record as a form.
 * getScoresWWW builds a range request, and parseScores turns the '&'-separated reply into an
 * array. Parsing also overwrites the static totalScores, firstScore and profileScore, which all
 * instances share.
 */
using System;
using UnityEngine;

public class HiScoreData
{
    public string name = "Player";
    public int score0 = 100000;
	
	/// <summary>
	/// Set by parseScores from the "total" field of the last reply parsed.
	/// </summary>
	public static int totalScores = 0;
	public static int firstScore = 0;

    public int score1 = 0;
    public int score2 = 0;
    public int score3 = 0;
    public int data = 0;

    public HiScoreData()
    {

    }

    public HiScoreData(string _name, int score)
    {
        name = _name;
        score0 = score;
    }
    //
    //Web based hi scores
    //

    private static string server_url = "http://scores.example/HiScores.aspx";
	
	
	// this is set by checking the scores and looking at profile where it was
	public static int profileScore = -1;

    /// <summary>
    /// Returns without sending anything if the name is empty or is "enter name" in any letter case.
    /// </summary>
    public void postScore(string gameId, string levelId)
    {
        WWWForm form = new WWWForm();
        string device = SystemInfo.deviceUniqueIdentifier;
        // check to make sure the name has actually been changed
        if (name == string.Empty || name.Equals("enter name", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        form.AddField("cmd", "post");
        form.AddField("game", gameId);
        form.AddField("level", levelId);
        form.AddField("name", name);
        form.AddField("device", device);
        form.AddField("score0", score0);
        form.AddField("score1", score1);
        form.AddField("score2", score2);
        form.AddField("score3", score3);
        form.AddField("data", data);
        // The signed string is the name, then score0 in decimal, then a fixed suffix. The other
        // scores and data are not covered by it.
        string hash = name + score0.ToString() + "<SCORE_HASH_SALT>";
        form.AddField("hash", MD5Util.encrypt(hash));

        // The request is started but not returned, so the caller cannot see whether it succeeded.
        WWW www = new WWW(server_url, form);
    }

    public static WWW getScoresWWW(string game, string level, int from_index, int count, string profile, string device, bool todays)
    {
        // The end index is from_index + count, for example 20 and 10 give 30. A negative
        // from_index sends -1 for both "from" and "to".
        int to = from_index >= 0 ? (from_index + count) : -1;
        WWWForm form = new WWWForm();

        form.AddField("cmd", "get");
        form.AddField("game", game);
        form.AddField("level", level);
        form.AddField("from", from_index.ToString());
        form.AddField("to", to.ToString());
        form.AddField("todays", (todays ? "true" : "false"));
        // Profile and device are optional and are omitted when null.
        if (profile != null)
        {
            form.AddField("profile", profile);
        }
        if (device != null)
        {
            form.AddField("device", device);
        }

        WWW www = new WWW(server_url, form.data);
        return www;
    }

    public static HiScoreData[] parseScores(WWW www)
    {
        // A failed request gives null instead of an empty array.
        if (www.error == null)
        {
            return (parseScores(www.text));
        }
        else
        {
			return (null);
        }
        
    }

    /// <summary>
    /// client side scores
    /// in the form 
    /// total=N[&first=N][&profile_index=N]&scores=[&SCORE]*
    /// where SCORE has the form
    /// name=STRING&score0=N[&score1=N][&score2=N][&score3=N][&data=N]
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static HiScoreData[] parseScores(string text)
    {
        // Empty tokens from "&&" or a trailing '&' are dropped. For
        // "total=2&scores=2&name=A&score0=50&name=B&score0=40", totalScores becomes 2 and two
        // records come back: A with 50 and B with 40.
        string[] tokens = text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        HiScoreData[] hiScores = null;
        HiScoreData hiScoreData = null;
        int scoreNum = 0;
        foreach (string key in tokens)
        {
            // The split stops at the first '=', so a value may itself contain '='. Numeric fields
            // that are not valid integers make Convert.ToInt32 throw.
            string[] keyValue = key.Split(new char[] { '=' }, 2);
            if (keyValue[0] == "total")
            {
                totalScores = Convert.ToInt32(keyValue[1]);
            }
            if (keyValue[0] == "first")
            {
                firstScore = Convert.ToInt32(keyValue[1]);
            }
			if( keyValue[0] == "profile_index")
			{
				profileScore = Convert.ToInt32(keyValue[1]);
			}
            if (keyValue[0] == "scores")
            {
                int numScores = Convert.ToInt32(keyValue[1]);
                // The array is sized from this count, so "scores" must come before any "name"
                // field.
                hiScores = new HiScoreData[numScores];
            }
            // Each "name" starts a new record. The score and data fields that follow apply to that
            // record until the next "name".
            if (keyValue[0] == "name")
            {
                hiScoreData = new HiScoreData();
                hiScoreData.name = keyValue[1];
                hiScores[scoreNum++] = hiScoreData;
            }
            if (keyValue[0] == "score0" && hiScoreData != null)
            {
                hiScoreData.score0 = Convert.ToInt32(keyValue[1]);
            }
            if (keyValue[0] == "score1" && hiScoreData != null)
            {
                hiScoreData.score1 = Convert.ToInt32(keyValue[1]);
            } 
            if (keyValue[0] == "score2" && hiScoreData != null)
            {
                hiScoreData.score2 = Convert.ToInt32(keyValue[1]);
            }
            else if(keyValue[0] == "score3" && hiScoreData != null)
            {
                hiScoreData.score3 = Convert.ToInt32(keyValue[1]);
            }
            if (keyValue[0] == "data" && hiScoreData != null)
            {
                hiScoreData.data = Convert.ToInt32(keyValue[1]);
            }
        }
        return (hiScores);
    }
    /// <summary>
    /// Reads keys made from id plus "_name", "_score0" and so on, and keeps each current value when
    /// its key is missing.
    /// </summary>
    public virtual void Load(string id)
    {
        name = PlayerPrefs.GetString(id+"_name", name);
        score0 = PlayerPrefs.GetInt(id+"_score0", score0);
        score1 = PlayerPrefs.GetInt(id + "_score1", score1);
        score2 = PlayerPrefs.GetInt(id + "_score2", score2);
        score3 = PlayerPrefs.GetInt(id + "_score3", score3);
        data = PlayerPrefs.GetInt(id + "_data", data);
    }
    /// <summary>
    /// Writes the same keys that Load reads. Nothing here calls PlayerPrefs.Save.
    /// </summary>
    public virtual void Save(string id)
    {
		PlayerPrefs.SetString(id+"_name", name );
		PlayerPrefs.SetInt( id+"_score0", score0 );
		PlayerPrefs.SetInt( id+"_score1", score1 );
		PlayerPrefs.SetInt( id+"_score2", score2 );
		PlayerPrefs.SetInt( id+"_score3", score3 );
		PlayerPrefs.SetInt( id+"_data", data );
    }
}
