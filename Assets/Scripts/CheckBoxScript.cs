/*
 * Keeps a boolean checked state and shows it by activating one of two optional graphics. The two
 * setters each switch both graphics and the flag, toggleCheck picks a setter from the current
 * flag, and getChecked reads it.
 */
using UnityEngine;

public class CheckBoxScript : MonoBehaviour
{
	// Graphics to display when checked
	public GameObject checkedState;
	public GameObject uncheckedState;
	/// <summary>
	/// Starts false, but no graphic is switched until a setter runs, so the scene's initial
	/// activation decides what shows first.
	/// </summary>
	private bool checkedValue;
	
	// Use this for initialization
	void Start ()
	{		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void setChecked()
	{
		if (checkedState != null) {
			checkedState.SetActiveRecursively(true);
		}
		
		if (uncheckedState != null) {
			uncheckedState.SetActiveRecursively(false);
		}
		
		checkedValue = true;
	}
	
	public void setUnChecked() {
		if (checkedState != null) {
			checkedState.SetActiveRecursively(false);
		}
		
		if (uncheckedState != null) {
			uncheckedState.SetActiveRecursively(true);
		}
		
		checkedValue = false;
	}
		
	public void toggleCheck() {
		if (checkedValue == true) {
			setUnChecked();
		}
		else {
			setChecked();
		}
	}
		
	public bool getChecked() {
		return checkedValue;
	}
}
