using UnityEngine;

public class OptionsMenu : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
    //Menu Item functions
    private void OnCredits (FrontEndItem item) {
        // The panel is found by name, so this string must match the credits panel.
        item.gotoPanel("CreditsScreen");		
    }

    private void OnSound (FrontEndItem item) {
        Debug.Log("OnSound");		
    }
}
