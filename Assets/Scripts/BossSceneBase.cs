/*
 * Loads the fishing scene when the debug test button fires and settings are initialised.
 */
using UnityEngine;

public class BossSceneBase : MonoBehaviour
{
	protected void Update()
    {
	    if( DebugUtils.TestButtonThrough() && Settings.bInitialised)
	    {
            Application.LoadLevel("Fishing Scene");
        }
	}
}
