/*
 * Holds five profile slots in a static array, filled once by initialise. Each slot is loaded from
 * and saved to PlayerPrefs under keys built from its id.
 */
using UnityEngine;

public class UserProfile 
{
	public static UserProfile[] profiles;
	public static UserProfile current;

	public int id;
	public string name = "free slot";
	public bool bAvailable = true;

	public UserProfile(int index)
	{
		id = index;
	}

	public static bool bInitialised = false;

	public static void initialise()
	{
		if(!bInitialised)
		{
			profiles = new UserProfile[5];
			for(int i=0; i<profiles.Length; i++)
			{
				UserProfile profile = new UserProfile(i);
				profiles[i] = profile;
				profile.Load();
			}
			
			bInitialised = true;
		}
	}

	public void Load()
	{
		// Keys look like profile3_name. Stored values override the defaults, so a never-saved slot
		// stays "free slot" and available.
		string prefix = "profile" + id.ToString();
		
		id = PlayerPrefs.GetInt(prefix + "_id", id);
		name = PlayerPrefs.GetString(prefix + "_name", name);
		bAvailable = PlayerPrefs.GetInt(prefix + "_available", bAvailable ? 1 : 0) != 0 ? true : false;
	}

	public void Save()
	{
		string prefix = "profile" + id.ToString();
		
		PlayerPrefs.SetInt(prefix + "_id", id);
		PlayerPrefs.SetString(prefix + "_name", name);
		PlayerPrefs.SetInt(prefix + "_available", bAvailable ? 1 : 0);
		
		PlayerPrefs.Save();
	}
};
