/*
 * Blends between backdrop textures through a material that mixes a main texture and _BlendTex by
 * _Blend. Before the HUD shows, textures 0 and 1 are used and SetBackdropHUDFade drives the blend.
 * Once alpha passes 0.99, the game's time ratio drives the blend along the later textures instead.
 */
using UnityEngine;

public class LocationBackdrop : MonoBehaviour
{
	public GameScript				m_GameScript;
	public MeshRenderer				m_MeshRenderer;
	public Texture2D[]				m_BackdropTextures;

	private eBackdropType			m_BackdropType;
	private int						m_FirstImage = -1;

	private enum eBackdropType
	{
		NoHUD,
		HUD
	}

	void Update ()
	{
		if (m_BackdropType == eBackdropType.NoHUD)
		{
			// Nothing!
		}
		else
		{
			UpdateBackdropFromGameTime();
		}
	}

	public void	ShowBackdropWithoutHUD()
	{
		m_FirstImage = -1;

		Material mat = m_MeshRenderer.material;
		SetImagePair(mat, 0);
		mat.SetFloat("_Blend", 0.0f);

		m_BackdropType = eBackdropType.NoHUD;
	}

	public void	SetBackdropHUDFade(float alpha)
	{
		if (m_BackdropType == eBackdropType.NoHUD)
		{
			Material mat = m_MeshRenderer.material;
			mat.SetFloat("_Blend", alpha);
			if (alpha > 0.99f)
			{
				m_BackdropType = eBackdropType.HUD;
			}
		}
	}

	private void UpdateBackdropFromGameTime()
	{
		// Example: five textures give numBackdrops 4; a ratio of 0.5 becomes 1.485, so textures 2
		// and 3 are shown at blend 0.485. Texture 0 is used only by the no-HUD pair.
		int numBackdrops = m_BackdropTextures.Length-1;

		float colourCycleProgress = m_GameScript.GetGameTimeRatio();
		colourCycleProgress *= 0.99f * (numBackdrops-1);
		int firstImage = (int) colourCycleProgress;

		Material mat = m_MeshRenderer.material;
		SetImagePair(mat, firstImage+1);

		colourCycleProgress -= firstImage;
		mat.SetFloat("_Blend", colourCycleProgress);
	}

	private void SetImagePair(Material mat, int firstImage)
	{
		// Textures are reassigned only when the pair changes.
		if (firstImage != m_FirstImage)
		{
			mat.mainTexture = m_BackdropTextures[firstImage];
			mat.SetTexture("_BlendTex", m_BackdropTextures[firstImage+1]);
			m_FirstImage = firstImage;
		}
	}
}
