/*
 * Represents one map page for a location. Awake collects its location markers, including inactive
 * ones. InitMapPage gives each marker its level's saved progress, and CheatUnlock forwards to
 * every marker.
 */
using UnityEngine;

public class MapPage : MonoBehaviour {
    public Settings.Locations m_Location;
    
    LocationMarkerScript[]     m_LocationMarkers;

    void Awake()
    {
        m_LocationMarkers=gameObject.GetComponentsInChildren<LocationMarkerScript>(true);
    }
    
    public void CheatUnlock()
    {
        foreach(LocationMarkerScript marker in m_LocationMarkers)
        {
            marker.CheatUnlock();
        }
    }
    
    public void InitMapPage()
    {
        int locationIndex=(int)m_Location;
        
        if(m_LocationMarkers!=null)
        {
	        foreach(LocationMarkerScript marker in m_LocationMarkers)
            {
                // Each marker's levelId indexes a level within this page's location.
                Progression.LevelProgress progress=Settings.progressionData.getLevelProgress(locationIndex,marker.levelId);
	        
                marker.initialise(m_Location,progress);
	        }
        }
	}
}
