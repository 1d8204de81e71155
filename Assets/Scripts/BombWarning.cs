/*
 * Shows a bomb's warning state by swapping between a green texture for Safe and a red one
 * otherwise, and by setting the sprite animation's frame rate for that state. The setter does this
 * work only when the state actually changes.
 */
using UnityEngine;

public class BombWarning : MonoBehaviour
{
	public enum eWarningState
	{
		Safe,
		Danger,
		Detonate
		
	}

	public SpriteAnimation m_SpriteAnim;
	public MeshRenderer m_Renderer;
	public AudioClip m_DangerSound;
	public AudioClip m_DetonateSound;
	public float m_FramesPerSecSafe;
	public float m_FramesPerSecDanger;
	public float m_FramesPerSecDetonate;
	public Texture2D m_BombTexRed;
	public Texture2D m_BombTexGreen;

	eWarningState m_WarningState;
	static eWarningState m_BeepWarningState;
	static float m_fBeepTimer;

	public eWarningState WarningState
	{
		get { return m_WarningState; }
		set
		{
			if (value != m_WarningState)
			{
				Material mat = m_Renderer.material;
				Texture2D texNew = (value == eWarningState.Safe) ? m_BombTexGreen : m_BombTexRed;
				if (mat.mainTexture != texNew)
				{
					mat.mainTexture = texNew;
				}
				
				float fFramesPerSec = m_FramesPerSecSafe;
				if (value == eWarningState.Danger)
				{
					fFramesPerSec = m_FramesPerSecDanger;
				}
				if (value == eWarningState.Detonate)
				{
					fFramesPerSec = m_FramesPerSecDetonate;
				}
				m_SpriteAnim.m_FramesPerSecond = fFramesPerSec;
				
				m_WarningState = value;
			}
		}
	}

	void OnEnable()
	{
		// This assignment bypasses the setter, so assigning Detonate next does nothing, while
		// assigning any other state reapplies the texture and frame rate.
		m_WarningState = eWarningState.Detonate;
	}

}
