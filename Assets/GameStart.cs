using UnityEngine;

/// <summary>
/// The game's start: loads the settings, the volume, the profiles, the levels and the progress
/// before the scene's other scripts read them. The first scene of a run has one; later loads
/// find everything already loaded.
/// </summary>
public class GameStart : MonoBehaviour
{
	/// <summary>
	/// Being static, the flag outlives scene loads, so the setup runs once per run.
	/// </summary>
	private static bool m_bStarted = false;

	void Awake()
	{
		if (!m_bStarted)
		{
			m_bStarted = true;
			GlobalSettings.Initialise();
			UserProfile.initialise();
			Settings.initialise();
		}
	}
}
