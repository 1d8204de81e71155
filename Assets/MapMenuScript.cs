/*
 * Runs the swipeable map screen. The first panel entry builds an array of MapPage components from
 * the pages and opens on the page for the current location; every entry refreshes each page's
 * markers. Each frame it updates dragging and the arrows, then stores the nearest page's location
 * in settings, so the selected location follows the swipe. Leaving or disabling the panel tells
 * the pages to stop.
 */
using UnityEngine;

public class MapMenuScript : MonoBehaviour {
	public SwipeablePages   m_Pages;

    bool                    m_bInitedPages=false;
    MapPage                 []m_MapPages=null;
    
    private void OnEnterPanel()
    {
        InitPages();
        
        int numPages=m_MapPages.Length;
        for(int pageIndex=0;pageIndex<numPages;++pageIndex)
        {
            m_MapPages[pageIndex].InitMapPage();
        }
    }
    
    private void OnExitPanel()
    {
        m_Pages.LeavingPages();
    }
    
    private void OnDisable()
    {
        m_Pages.LeavingPages();
    }
    
	private void InitPages()
	{
	    if(m_bInitedPages)
	    {
	        return;
	    }
	    
        m_bInitedPages=true;
        
        // NumLocations stands for no chosen location; it is replaced with the furthest location
        // the player has unlocked.
        if(Settings.Location==Settings.Locations.NumLocations)
        {
            Settings.Location=(Settings.Locations)Settings.progressionData.GetHighestLocationUnlockedByPlayer();
        }
        

		m_Pages.InitPages(0);
		
		// If no page matches the current location, the map opens on page 0.
		int initPageIndex=0;

		int numPages=m_Pages.NumPages;
		
		m_MapPages=new MapPage[numPages];
		
		for(int pageIndex=0;pageIndex<numPages;++pageIndex)
		{
		    m_MapPages[pageIndex]=m_Pages.GetPage(pageIndex).GetComponent<MapPage>();
            if(m_MapPages[pageIndex].m_Location==Settings.Location)
            {
                initPageIndex=pageIndex;
            }

		}
        
        m_Pages.SetCurrentPage(initPageIndex);
	}
	
	private void Update()
	{
	    m_Pages.UpdateDragging();
        m_Pages.UpdateNextPrevPageArrows();
        
        int nearestPageIndex=m_Pages.NearestPageIndex;
        
        // This relies on m_MapPages, which is filled only by InitPages on the first panel entry.
        Settings.Locations newLocation=m_MapPages[nearestPageIndex].m_Location;
        Settings.SetLocationAndReturnMapScreen(newLocation);

        if(Cheats.CheckUnlock())
        {
            int numPages=m_MapPages.Length;
            for(int pageIndex=0;pageIndex<numPages;++pageIndex)
            {
                m_MapPages[pageIndex].CheatUnlock();
            }
        }
	}
	
	//Menu Item functions
    private void OnArrowBack(FrontEndItem item) {
        m_Pages.MoveToPrevPage();
    }
	
    private void OnArrowForward(FrontEndItem item) {
        m_Pages.MoveToNextPage();
    }

}
