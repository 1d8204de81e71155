using UnityEngine;

/// <summary>
/// Loads the game's scenes by name. The scene being left is told first, so that it can let go
/// of what it loaded (the boss scene's comic pages).
/// </summary>
public class SceneMgr
{
	public static void LoadLevel(string sceneName)
	{
		Scene currentScene = (Scene)Object.FindObjectOfType(typeof(Scene));
		if (currentScene != null)
		{
			// Only the first Scene found is told, and it is told before loading so it can let go
			// of its assets.
			currentScene.LeaveScene();
		}

		Application.LoadLevel(sceneName);
	}
}
