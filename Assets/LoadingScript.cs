/*
 * Loads the next scene once OnIntroComplete has been received, then clears the flag so the load is
 * requested only once per signal.
 */
using UnityEngine;

public class LoadingScript : MonoBehaviour
{
    public string sceneToLoad;
    private bool bLoaded;
    
    void Start()
    {
    }

    void Update()
    {
        if(sceneToLoad != null && bLoaded)
        {
            // The "[boss]" value picks the boss scene for level 0 and the fishing scene for any
            // other level.
            if (sceneToLoad == "[boss]")
            {
                if (Settings.Level == 0)
                {
                    SceneMgr.LoadLevel("Boss Scene");
                }
                else
                {
                    SceneMgr.LoadLevel("Fishing Scene");
                }
            }
            else
            {
                SceneMgr.LoadLevel(sceneToLoad);
            }
            bLoaded = false;
        }
    }

    private void OnIntroComplete()
    {
        bLoaded = true;
    }
}
