/*
 * Drives the main menu panel. On start it can jump straight to the map panel. On entry it shows
 * one trophy object per awarded location and hides the language and Facebook buttons. The On*
 * handlers receive menu items and switch panels. Leaving the panel asks the music manager to stop
 * music if music is disabled, and Escape quits the application.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    public GameObject[] m_Trophies;
    public GameObject m_LanguageButtons;
    public GameObject m_FacebookButton;

    private void Start()
    {
        // Back from a day to the map, when the front end was left from the map
        if (Settings.FrontEndEntryPoint == Settings.FrontEndScreens.MapMenu)
        {
            // When the front end was left from the map, returning lands on MapMenu rather than on
            // this menu.
            GetComponent<FrontEndPanel>().panelManager.gotoPanel("MapMenu");
        }
    }

    private void OnEnterPanel()
    {
        ShowTrophies();
        ShowDebugButtons();

        if(m_FacebookButton!=null)
        {
            m_FacebookButton.active=false;
        }
    }
    
    private void OnExitPanel()
    {
        if(MusicMgr.getSingleton!=null)
            MusicMgr.getSingleton.EnsureStoppedIfDisabled();
    }
    
    private void Update()
	{
        if(Input.GetKey(KeyCode.Escape))
            Application.Quit();
    }

    private void ShowTrophies()
    {
        // Clamping to the smaller count keeps the loop inside both the trophy array and the
        // location range; with 4 trophies and 6 locations, only indices 0 to 3 are set.
        int numLocations = Mathf.Min(m_Trophies.Length, (int)Settings.Locations.NumLocations);
        for (int i = 0; i < numLocations; ++i)
        {
            bool bAwardTrophy = Settings.progressionData.IsLocationTrophyAwarded(i);
            m_Trophies[i].SetActiveRecursively(bAwardTrophy);
        }
    }

    //Menu Item functions
    private void OnPlay(FrontEndItem item) {
        // Choosing Play always sets story mode before the map panel is shown.
        Settings.GameMode=Settings.GameModes.StoryMode;
        item.gotoPanel("MapMenu");
    }

    private void OnHelp(FrontEndItem item) {
        item.gotoPanel("HelpScreen");
    }

    private void OnCredits(FrontEndItem item) {
        item.gotoPanel("CreditsScreen");		
    }

    private void OnOptions(FrontEndItem item) {
        item.gotoPanel("Options");
    }
    private void OnFacebook(FrontEndItem item) {
        OpenFacebookURL();
    }

    public static void OpenFacebookURL() {
        Application.OpenURL("https://www.facebook.com/ExampleStudioGame");
    }

    private void ShowDebugButtons()
    {        
        m_LanguageButtons.SetActiveRecursively(false);
    }
}
