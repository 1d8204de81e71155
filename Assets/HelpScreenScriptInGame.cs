using UnityEngine;

/// <summary>
/// The help overlay opened from the pause menu's "How to play": shows the help page of the
/// current location, and closes on its Back button.
/// </summary>
public class HelpScreenScriptInGame : MonoBehaviour
{
	public MeshRenderer m_HelpImage;

	public void ShowHelpScreen()
	{
		gameObject.SetActiveRecursively(true);

		if (m_HelpImage != null)
		{
			// Loaded each time the overlay opens, so the page follows the current location.
			m_HelpImage.material.mainTexture = (Texture)Resources.Load(Settings.LocationHelpImagePath, typeof(Texture2D));
		}
	}

	//Menu Item functions
	private void OnBack(FrontEndItem item)
	{
		gameObject.SetActiveRecursively(false);
	}
}
