/*
 * Switches the scene's groups of objects on or off together. Each GORefs holds a root plus
 * optional lists of children to force on or off when the group is activated.
 */
using System;
using UnityEngine;

public class FishingScene : Scene 
{
    [Serializable]
    public class GORefs
    {
        public GameObject m_Root;
		public GameObject[] m_Active;
		public GameObject[] m_Inactive;
    }
    
	public FishingScene.GORefs m_Ocean;
	public FishingScene.GORefs m_Game;
	public FishingScene.GORefs m_HUD;
	public FishingScene.GORefs m_PauseMenu;
	public FishingScene.GORefs m_Help;
	public FishingScene.GORefs m_LoadingScreen;

	public override void EnterScene()
    {
    }

	public override void LeaveScene()
    {
    }
	
	// Use this for initialization
	private void Start () 
	{
	}

	public void InitFishingScene()
	{
		ActivateGameObjects(m_Ocean, true);
		ActivateGameObjects(m_Game, true);
		ActivateGameObjects(m_HUD, true);
		ActivateGameObjects(m_PauseMenu, true);
		ActivateGameObjects(m_Help, true);
		ActivateGameObjects(m_LoadingScreen, true);
	}
	
	public void TidyFishingScene()
    {
		ActivateGameObjects(m_Ocean, false);
		ActivateGameObjects(m_Game, false);
		ActivateGameObjects(m_HUD, false);
		ActivateGameObjects(m_PauseMenu, false);
		ActivateGameObjects(m_Help, false);
		ActivateGameObjects(m_LoadingScreen, false);
    }

	private void ActivateGameObjects(FishingScene.GORefs refs, bool bActive)
	{
		// When a group has no listed children, the whole hierarchy under its root is toggled at
		// once.
		if (refs.m_Active.Length == 0 && refs.m_Inactive.Length == 0)
		{
			refs.m_Root.SetActiveRecursively(bActive);
		}
		else if (bActive)
		{
			// Setting active turns on the root object alone, so children that are not listed keep
			// whatever state they already had; only listed children are forced on or off.
			refs.m_Root.active = true;
			foreach (GameObject go in refs.m_Active)
			{
				if (go != null)
				{
					go.SetActiveRecursively(true);
				}
			}
			foreach (GameObject go in refs.m_Inactive)
			{
				if (go != null)
				{
					go.SetActiveRecursively(false);
				}
			}
		}
		else
		{
			// Deactivation ignores the lists and switches off the whole hierarchy.
			refs.m_Root.SetActiveRecursively(false);
		}
	}
}
