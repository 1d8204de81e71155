/*
 * Holds the on/off volume setting, stored in PlayerPrefs under "Volume". Initialise loads it, and
 * assigning Volume saves it and raises volumeChangedEvent for listeners.
 */
using UnityEngine;

//-------------------------------------------------------------------------------------

public class GlobalSettings 
{
	public delegate void VolumeChangedDelegate(VolumeSetting volume);
	static public event VolumeChangedDelegate volumeChangedEvent = null;

	public enum VolumeSetting
	{
		On,
		Off,
		NumSettings
	}
	
	static VolumeSetting eVolumeSetting = VolumeSetting.On;
	
	static public VolumeSetting Volume
	{
		get { return eVolumeSetting; }
		set 
		{ 
			eVolumeSetting = value; 
			PlayerPrefs.SetInt("Volume", (int)eVolumeSetting);
			
			// Inform on change if not null
			if (volumeChangedEvent != null)
			{
				volumeChangedEvent(eVolumeSetting);
			}
		}
	}
	
	
	//-------------------------------------------------------------------------------------
	// Initialisation
	
	public static void Initialise()
	{
		// With no saved key GetInt returns 0, which maps to On.
		eVolumeSetting = (VolumeSetting)PlayerPrefs.GetInt("Volume");
	}
	
	//-------------------------------------------------------------------------------------
	
	public static void SaveVolume()
	{
		// Writes the current value again without raising the event.
		PlayerPrefs.SetInt("Volume", (int)eVolumeSetting);
	}
}
