/*
 * Debug overlay that each frame writes the camera's pixel size and aspect, the screen size, a
 * rolling average frame rate and a static resolution name into a text mesh. It also shows the
 * system language once at start.
 */
using UnityEngine;

public class ScreenResScript : MonoBehaviour
{
	public TextMesh		languageMesh;
	
	public Camera		screenCamera;		// reference to camera rendering into the world
	public TextMesh		textMesh;		// reference to text we're going to update
		
	// Use this for initialization
	void Start()
	{
		m_NumFPS = 0;
		if ( languageMesh != null )
		{
			languageMesh.text = Application.systemLanguage.ToString();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if ( (screenCamera != null) && (textMesh != null) )
		{
			UpdateAverageFPS();

		    textMesh.text = screenCamera.pixelWidth.ToString() + " x " + screenCamera.pixelHeight.ToString() + " x " + screenCamera.aspect.ToString() + "  " + Screen.width.ToString() + " x " + Screen.height.ToString() + "  fps: " + ((int)m_AverageFPS) + "\n" + m_ScreenResName;
		}
	}

	private void UpdateAverageFPS()
	{
		int numFPSValues = m_FPS.Length;
		if ( m_NumFPS < numFPSValues )
		{
			++m_NumFPS;
		}

		// Keeps the latest ten instant frame rates in a ring; the average divides by the count
		// filled so far, so early frames are not pulled down by empty slots.
		m_FPS[ m_FPSIndex ] = 1.0f / Time.deltaTime;
		m_FPSIndex = ( m_FPSIndex + 1 ) % numFPSValues;

		float sum = 0;
		for ( int i = 0; i < m_NumFPS; ++i )
		{
			sum += m_FPS[i];
		}

		m_AverageFPS = sum / m_NumFPS;
	}

	public static string	m_ScreenResName;

	private int				m_NumFPS;
	private int				m_FPSIndex;
	private float			m_AverageFPS;
	private float[]			m_FPS = new float[ 10 ];
}
