using UnityEngine;

/// <summary>
/// A day's marker on a map page: a level button that shows the day as locked, open or completed,
/// and starts the day when an open one is tapped. Its object is named "LocationMarker", so the
/// button's release handler is OnLocationMarker, here.
/// </summary>
public class LocationMarkerScript : LevelSelectButton
{
	private Settings.Locations m_Location;

	public void initialise(Settings.Locations location, Progression.LevelProgress progress)
	{
		m_Location = location;
		// Without a licence only the first location is played
		Locked = !progress.unlocked || ( location != Settings.Locations.MiamiKeys && Globals.m_bGameIsLicensed == false );
		// Any star earned marks the day as completed.
		Completed = progress.stars > 0;
	}

	public void CheatUnlock()
	{
		Locked = false;
	}

	//Menu Item functions
	private void OnLocationMarker(FrontEndItem item)
	{
		// Taps on a locked day change nothing in Settings.
		if (Locked)
		{
			return;
		}

		Settings.Location = m_Location;
		Settings.Level = levelId;
		TutorialHud.LevelSelectedOnMap();
		gotoPanel("Loading");
	}
}
