/*
 * Runs a comic-strip scene. On Start it sets up localized text meshes and loads the comic
 * textures, then switches from the loading camera to the comic camera and starts the camera
 * animation. When that animation completes, or if loading fails, it restores music volume, swaps
 * the cameras back and loads the fishing scene; leaving the scene releases the comic textures.
 */
using UnityEngine;

public class BossScene : Scene
{
    public MeshRenderer     m_MeshRenderer = null;
    public ComicStripMeshes  m_ComicMeshes;
    public ComicCameraAnim  m_ComicCameraAnim;
    public Camera       m_ComicCamera;
    public Camera       m_LoadingCamera;

	public override void EnterScene()
    {

    }

	public override void LeaveScene()
    {
        m_ComicMeshes.ReleaseTextures();
    }

	// Use this for initialization
	void Start ()
    {
        InitComic();
	}
	
	void OnDestroy()
    {
	}

    void InitComic()
    {
        LocalizationSystem.getSingleton.InitTextMeshes(gameObject);

        // Cameras change only when loading succeeds, so on failure the loading camera stays
        // active.
        if (m_ComicMeshes.LoadTexturesAndInit())
        {
            m_ComicCamera.enabled = true;
            m_LoadingCamera.enabled = false;
            m_ComicCameraAnim.BeginAnim();
        }
        else
        {
            // If the comic could not be loaded for any reason, just load next scene...
            ExitComic();
        }
    }

    void ExitComic()
    {
        m_ComicCameraAnim.m_SFXScript.RestoreMusicVolume();

        m_ComicCamera.enabled = false;
        m_LoadingCamera.enabled = true;
        SceneMgr.LoadLevel("Fishing Scene");
    }

	// Update is called once per frame
	void Update ()
    {
        if (m_ComicCameraAnim.IsAnimComplete())
        {
            ExitComic();
        }
	}
}
