/*
 * Shows the level's remaining time as minutes and seconds on the HUD, with the caller pushing each
 * new value through UpdateTime. In the last 20 seconds it plays its shake animation and warning
 * sound. The sound stops at zero, on TimeUp, or each frame while the game is paused. SetHUDFade
 * sets the alpha of the text and the background together.
 */
using System.Xml.Serialization;
using UnityEngine;

public class GameTimer : MonoBehaviour
{
	public TextMesh m_TimerTextMins;
    public TextMesh m_TimerTextSecs;
    public GameObject m_ShakeAnimRoot;
    public MeshRenderer m_BackgroundRenderer;
	
	private Material m_TextMaterial;
	
	private void Awake()
	{
		m_TextMaterial = m_TimerTextMins.renderer.material;
		// Both text meshes share the minutes text's instance, so one alpha change fades both.
		m_TimerTextSecs.renderer.sharedMaterial = m_TextMaterial;
	}
	
	public void SetHUDFade(float t)
	{
		Material m = m_TextMaterial;
		Color c = m.color;
		c.a = t;
		m.color = c;
		
		m = m_BackgroundRenderer.material;
		c = m.color;
		c.a = t;
		m.color = c;
	}

    private void Update()
    {
	
        if (Globals.GamePaused)
	    {
	    	if (audio.isPlaying)
        	{
            	audio.Stop();
        	}
		}
    }


    public void ShowTimer()
    {
        // The level's starting time is written only when the timer goes from hidden to shown, so
        // showing it again while active keeps the current value.
        if (!gameObject.active)
        {
            gameObject.SetActiveRecursively(true);
            UpdateTime(Settings.CurrentLevel.Time);
        }

        // The shake root is reset on every call, so the timer appears unshaken even if it was
        // hidden mid-animation.
        Transform t = m_ShakeAnimRoot.transform;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
    }

    public void HideTimer()
    {
        if (gameObject.active)
        {
            gameObject.SetActiveRecursively(false);
        }
    }

    public void UpdateTime(int seconds)
    {
        int mins = seconds / 60;
        // E.g. 125 seconds reads 2 and 05.
        int secs = seconds % 60;
        m_TimerTextMins.text = mins.ToString();
        m_TimerTextSecs.text = secs.ToString("00");

        if (seconds <= 0)
        {
            // Ensure that the timer sound is stopped when the timer hits 0
            if (audio.isPlaying)
            {
                audio.Stop();
            }
        }
        else if (seconds <= 20)
        {
            if (!animation.isPlaying)
            {
                animation.Play();
            }
            // Animation and sound are each started only if not already playing, and the sound only
            // when volume is not off.
            if (!audio.isPlaying && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
            {
                audio.Play();
            }
        }
    }
	
	public void TimeUp()
	{
        if (audio.isPlaying)
        {
            audio.Stop();
        }
	}
}
