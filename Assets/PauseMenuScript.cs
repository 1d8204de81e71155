/*
 * Handles pause menu items and lowers the frame rate while the menu is enabled, restoring the
 * default when it is disabled. Continue and Restart clear the paused flag, and Restart then
 * messages the scene's GameScript. Quit resets the time scale before loading the front end through
 * GameScript.
 */
using UnityEngine;

public class PauseMenuScript : MonoBehaviour {
    public HelpScreenScriptInGame m_HelpScreenInGame;

    // Use this for initialization
    void Start () {
	
	}

    void OnEnable () {
    Application.targetFrameRate = Settings.PausedTargetFrameRate;    
    }
    void OnDisable () {
    Application.targetFrameRate = Settings.DefaultTargetFrameRate;    
    }
    
    //Menu Item functions
    private void OnContinue (FrontEndItem item) {
		Globals.GamePaused=false;
    }

    private void OnRestart (FrontEndItem item) {
		Globals.GamePaused=false;
		
	    GameScript gameScript = (GameScript)FindObjectOfType(typeof(GameScript));
	    Dispatcher.SendMessage(this, gameScript, Hash.MakeHash("Restart"));
    }

    private void OnHowToPlay (FrontEndItem item) {
        m_HelpScreenInGame.ShowHelpScreen();
    }

    private void OnQuit (FrontEndItem item) {
		// Time scale carries across scene loads, so it is reset here to keep the front end from
		// starting slowed or frozen.
		Time.timeScale=1.0f;
        Globals.GamePaused=false;
        
	    GameScript gameScript = (GameScript)Object.FindObjectOfType(typeof(GameScript));
	    gameScript.ShowLoadingScreen("Frontend Scene");
    }

}
