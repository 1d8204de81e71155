/*
 * Shows saved profile names and lets the player pick one of five slots. Picking a used profile
 * goes to the main menu. Picking an available slot opens the on-screen keyboard; Update then
 * copies its text into the current profile's name each frame until input is done, marks the
 * profile as taken and saves it. Entering the panel clears the panel history.
 */
using UnityEngine;

public class ProfileSelectScript : MonoBehaviour {
    iPhoneKeyboard keyboard=null;
    public TextMesh[] profileNames;
	private FrontEndPanel  panel;
	
    void Awake() {
	    UserProfile.initialise();
		panel = gameObject.GetComponent<FrontEndPanel>();
    }
    // Use this for initialization
    void Start () {
        foreach (UserProfile profile in UserProfile.profiles)
            getProfileName(profile);
	}
	
    private void OnEnterPanel()
	{
		if (panel != null) {
			if (panel.panelManager != null)
				panel.panelManager.resetHistory();
		}
	}

	// Update is called once per frame
	void Update () {
        if (keyboard != null) {
	        UserProfile.current.name = keyboard.text;
	        getProfileName(UserProfile.current);
	        
	        if (keyboard.done) {
	            // Clearing bAvailable marks the slot as used, so picking it again goes to the main
	            // menu instead of the keyboard.
	            UserProfile.current.bAvailable = false;
	            UserProfile.current.Save();
	            keyboard = null;
	        }
        }
	}
	
    void getProfileName(UserProfile profile) {
        // These guards skip a profile whose id has no text mesh; with three meshes, ids 3 and 4
        // update nothing.
        if (profileNames != null && profile.id < profileNames.Length && profileNames[profile.id] != null)
            profileNames[profile.id].text = profile.name; 
    }
        
    //Menu Item functions
    private void OnProfile0 (FrontEndItem item) {
	    selectProfile(UserProfile.profiles[0],item);
    }

    private void OnProfile1 (FrontEndItem item) {
	    selectProfile(UserProfile.profiles[1],item);
    }

    private void OnProfile2 (FrontEndItem item) {
	    selectProfile(UserProfile.profiles[2],item);
    }

    private void OnProfile3 (FrontEndItem item) {
	    selectProfile(UserProfile.profiles[3],item);
    }

    private void OnProfile4 (FrontEndItem item) {
	    selectProfile(UserProfile.profiles[4],item);
    }
    
    void selectProfile(UserProfile profile,FrontEndItem item) {
        UserProfile.current = profile;
	    if (UserProfile.current.bAvailable) {
		    // The keyboard starts with text such as "Profile 2", which Update copies into the name
		    // until the player edits it.
		    string s = "Profile " + profile.id;
		    keyboard = iPhoneKeyboard.Open(s, iPhoneKeyboardType.Default, false, false);
	    } else {
		
		    item.gotoPanel("MainMenu");
	    }
    }
}
