/*
 * Picks the ComicMeshList entry for Settings.Location and activates only its frame meshes. It then
 * loads that entry's black-and-white and colour textures from Resources into every frame material.
 * After BeginComicFrameCrossFade, Update animates _Blend from one frame to the next over
 * m_fComicFrameFadeDuration. LoadTexturesAndInit must run first; until then, and after
 * ReleaseTextures, m_MeshList is null and crossfade requests are ignored.
 */
using UnityEngine;
using System;


public class ComicStripMeshes : MonoBehaviour
{	
	[Serializable]
	public class ComicMeshList
	{		
		public Settings.Locations  m_Location;
		
		public string m_TexNameColour;
		public string m_TexNameBW;
		
		public GameObject		   m_FrameMeshesRoot;
		public MeshRenderer[]		m_FrameMeshes;	
	}
		
	
	public Texture2D		m_BlackTex;	
	
	public ComicMeshList[]	m_LocationComics;
		
	private ComicMeshList	m_MeshList;
	
	private bool			m_bFadeFrame;
	private int				m_FadeFrame;
	private float			m_fFadeFrameTime;
	
	public float			m_fComicFrameFadeDuration = 0.7f;

	
	private Texture2D		m_ComicTex;
	private Texture2D		m_ComicTexBW;
	
	
	// Use this for initialization
	void Start ()
	{		
	}
	
	void OnDestroy()
	{
		ReleaseTextures(true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_MeshList != null)
		{			
			UpdateComicFrameCrossFade();
		}
	}
	
	///////////////////////////////////////////////////////////////////

	public bool LoadTexturesAndInit()
	{
		// Drops any textures from an earlier load and clears the old mesh list before a new one is
		// chosen.
		ReleaseTextures();
		
		GetMeshListForLocation();
		
		if (m_MeshList != null)
		{
			m_ComicTex = (Texture2D)Resources.Load("BossComics/" + m_MeshList.m_TexNameColour, typeof(Texture2D));
			m_ComicTexBW = (Texture2D)Resources.Load("BossComics/" + m_MeshList.m_TexNameBW, typeof(Texture2D));
						
			m_FadeFrame = 0;
			m_bFadeFrame = false;
			SetTextures(m_ComicTexBW, m_ComicTex);
						
			return true;
		}
		
		
		// No entry matched the location, and every root is now inactive.
		return false;
	}
	
	public void ReleaseTextures()
	{
		ReleaseTextures(false);
	}
	
	public void ReleaseTextures(bool bOnDestroy)
	{
		if (m_ComicTex != null)
		{			
			if (!bOnDestroy)
			{
				// Materials switch to the black texture first, so nothing still references the old
				// textures when unused assets are unloaded. This step is skipped on destroy.
				SetTextures(null, null);
			}	
			
			m_ComicTex = null;
			m_ComicTexBW = null;
			
			Resources.UnloadUnusedAssets();
			
			m_MeshList = null;
		}		
	}
			
	
	///////////////////////////////////////////////////////////////////
	
	
	void GetMeshListForLocation()
	{
		m_MeshList = null;
		for (int i = 0; i < m_LocationComics.Length; ++i)
		{
			// If several entries share a location, the last one becomes m_MeshList, but every
			// matching root stays active.
			if (m_LocationComics[i].m_Location == Settings.Location)
			{
				m_MeshList = m_LocationComics[i];

				m_LocationComics[i].m_FrameMeshesRoot.SetActiveRecursively(true);				
			}
			else
			{
				m_LocationComics[i].m_FrameMeshesRoot.SetActiveRecursively(false);				
			}
		}
	}
	
	
	
	void SetTextures(Texture2D bwTex, Texture2D colourTex)
	{		
		if (m_MeshList == null)
		{
			return;
		}
		
		// A null black-and-white texture puts the black texture in both slots, whatever colour
		// texture was passed.
		if (bwTex == null)
		{
			bwTex = colourTex = m_BlackTex;		
		}
		
		int numFrames = m_MeshList.m_FrameMeshes.Length;
		for (int i = 0; i < numFrames; ++i)
		{
			Material mat = m_MeshList.m_FrameMeshes[i].material;
			mat.mainTexture = bwTex;
			mat.SetTexture("_BlendTex", colourTex);
			mat.SetFloat("_Blend", (i == 0) ? 1.0f : 0.0f);
		}	
	}
	
	
	public void BeginComicFrameCrossFade(int currentFrame)
	{
		if (m_MeshList == null)
		{
			return;
		}
		
		m_bFadeFrame = true;
		m_FadeFrame = currentFrame;
		m_fFadeFrameTime = 0.0f;
		
		
		// Set blend func on next frame should be set to 0
		int numFrames = m_MeshList.m_FrameMeshes.Length;
		for (int i = 0; i < numFrames; ++i)
		{			
			Material mat = m_MeshList.m_FrameMeshes[i].material;
			// Snaps the starting frame to 1 and all others to 0, which ends any fade still
			// running.
			mat.SetFloat("_Blend", (i == m_FadeFrame) ? 1.0f : 0.0f);
		}
	}
	
	
	void UpdateComicFrameCrossFade()	
	{
		if (m_bFadeFrame)
		{			
			float t = 1.0f;
			
			m_fFadeFrameTime += Time.deltaTime;
			if (m_fFadeFrameTime > m_fComicFrameFadeDuration)
			{
				m_bFadeFrame = false;
			}
			else
			{
				// Progress is linear. With a 0.7 s duration, 0.35 s in gives a t of 0.5, so both
				// frames sit at 0.5; past the duration t is 1 and the fade stops.
				t = m_fFadeFrameTime / m_fComicFrameFadeDuration;
			}
			
			
			Material fromframeMat = m_MeshList.m_FrameMeshes[m_FadeFrame].material;
			// Needs m_FadeFrame + 1 to be a valid index into m_FrameMeshes.
			Material endframeMat = m_MeshList.m_FrameMeshes[m_FadeFrame + 1].material;
			
			fromframeMat.SetFloat("_Blend", 1.0f- t);
			endframeMat.SetFloat("_Blend", t);
		}
	}	
}
