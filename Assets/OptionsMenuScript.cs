/*
 * On panel entry, sets the checkbox to match the 3D gem flag. When pressed, it toggles the box,
 * copies the new state to GemScript.use3DGems and saves it as 1 or 0 under "3dgems". The other
 * items only change panels.
 */
using UnityEngine;

public class OptionsMenuScript : MonoBehaviour {
    public CheckBoxScript checkBox;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnterPanel() {
	    if (checkBox != null) {
		    if (GemScript.use3DGems)
			    checkBox.setChecked();
		    else
			    checkBox.setUnChecked();
	    }
    }
	
    //Menu Item functions
    private void On3DGems(FrontEndItem item) {
	    if (checkBox != null) {
		    checkBox.toggleCheck();
		    // The flag is read back from the checkbox after the toggle, so the two stay equal.
		    GemScript.use3DGems = checkBox.getChecked();
		
		    PlayerPrefs.SetInt("3dgems", (GemScript.use3DGems)?1:0);
	    }
    }
    
    private void OnHiScores (FrontEndItem item) {
        item.gotoPanel("HiScores");		
    }
    
    private void OnProfiles (FrontEndItem item) {
        item.gotoPanel("ProfileSelect");		
    }
}
