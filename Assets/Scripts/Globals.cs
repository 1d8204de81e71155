using UnityEngine;

//-------------------------------------------------------------------------------------
// Game wide values and switches shared by the front end and the game
//-------------------------------------------------------------------------------------

public class Globals
{
	// Set while the pause menu is up; StateMachine and Entity stop the clock with it
	public static bool GamePaused = false;

	// The reference resolution (portrait) that screen sized meshes are laid out for
	public const float RefScreenWidth = 768.0f;
	/// <summary>
	/// PlaneMesh turns pixels into world size against this height: 512 px on a camera with ortho
	/// size 5 becomes 10 * 512 / 1024 = 5 units.
	/// </summary>
	public const float RefScreenHeight = 1024.0f;

	// The game's id on the hi-score server
	public const string GameName = "PenguinFishing";

	// Which build this is: the full game, not the free or the Amazon one
	public static bool isFreeVersion = false;
	public static bool isForAmazon = false;

	// Set by checkLicenseState(); a game without a licence stops at the end of the first location
	public static bool m_bGameIsLicensed = false;

	//-------------------------------------------------------------------------------------
	// Asks the store's licence service whether this copy is licensed. There is no
	// licence service on this platform, so the answer is always no.
	public static void checkLicenseState()
	{
		// Cleared on each call, so a licensed state never carries over.
		m_bGameIsLicensed = false;
	}
}
