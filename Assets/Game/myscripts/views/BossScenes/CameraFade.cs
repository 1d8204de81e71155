using UnityEngine;

/// <summary>
/// Fades the camera's view to black and back with a black quad in front of it. The boss scenes
/// send "fadeOut" (to black) and "fadeIn" (from black) to the main camera.
/// </summary>
public class CameraFade : MonoBehaviour
{
	public Renderer m_FadeQuad;
	public float m_fFadeDuration = 1.0f;

	private float m_fAlpha = 0.0f;
	private float m_fTargetAlpha = 0.0f;

	public void fadeOut()
	{
		m_fTargetAlpha = 1.0f;
	}

	public void fadeIn()
	{
		// The fade always starts from full black, even if the screen was clear.
		m_fAlpha = 1.0f;
		m_fTargetAlpha = 0.0f;
	}

	void Update()
	{
		float fStep = Time.deltaTime / m_fFadeDuration;
		// Alpha moves toward the target by Time.deltaTime / duration without overshooting. For
		// example, a 1 s duration gives a full fade in 1 second.
		m_fAlpha = (m_fAlpha < m_fTargetAlpha) ? Mathf.Min(m_fAlpha + fStep, m_fTargetAlpha) : Mathf.Max(m_fAlpha - fStep, m_fTargetAlpha);

		Color colour = m_FadeQuad.material.color;
		colour.a = m_fAlpha;
		m_FadeQuad.material.color = colour;
		// The quad is not drawn once fully clear.
		m_FadeQuad.enabled = (m_fAlpha > 0.0f);
	}
}
