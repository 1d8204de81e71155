/*
 * On Start, hides every entry in gameLevels and shows the one indexed by Settings.Location at the
 * origin. It caches that level's LocationBackdrop for the Backdrop property.
 */
using UnityEngine;

public class OceanScript : MonoBehaviour
{
	public GameObject[]		gameLevels;
	
    private LocationBackdrop m_LocationBackdrop;
    public LocationBackdrop Backdrop
    {
        get { return m_LocationBackdrop; }
    }

	
	void Start ()
	{
		ShowLevel();
	}
	
	// Show the specified level.
	private void ShowLevel()
	{
		if (gameLevels != null)
		{
			// Hide all the levels.
			foreach (GameObject go in gameLevels)
			{
				go.SetActiveRecursively(false);
			}

			// Show the correct level
			if ((int)Settings.Location < gameLevels.Length)
			{	
				GameObject level = gameLevels[(int)Settings.Location];
				level.SetActiveRecursively(true);
				level.transform.position = Vector3.zero;
                m_LocationBackdrop = level.GetComponentInChildren<LocationBackdrop>();
			}
		}
	}
}
