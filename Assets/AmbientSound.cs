/*
 * Plays the attached AudioSource either continuously or at random intervals, subject to the global
 * volume setting and a local mute. Other scripts call Play, Stop and Mute. Start subscribes
 * VolumeEvent, so switching volume on resumes a non-random sound that was playing, and switching
 * it off stops the source. In random mode, Update counts m_fTimeUntilNextPlay down while the clip
 * is silent, then plays it and picks a new delay.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AmbientSound : MonoBehaviour {
    bool        m_bPlaying;
    bool        m_bMuted;
    float       m_fPrevVolume;

    public bool m_bRandom;
    public int  m_RandomIntervalMin;
    public int  m_RandomIntervalMax;

    float m_fTimeUntilNextPlay;

    void Start () {
        GlobalSettings.volumeChangedEvent += VolumeEvent;
    	
    	// Non-random sounds need no per-frame work, so Update is turned off; the volume event and
    	// the public calls still work.
    	if(m_bRandom==false)
    	    enabled=false;
    	    
    	m_fPrevVolume=audio.volume;
	}
	
	void OnDestroy () {
        GlobalSettings.volumeChangedEvent -= VolumeEvent;
	}

    void VolumeEvent(GlobalSettings.VolumeSetting volume) {
        if (volume == GlobalSettings.VolumeSetting.On) {
            if (m_bPlaying && !m_bRandom)
            {
                audio.Play();
            }
        } else {
            audio.Stop();
        }
    }

	// Update is called once per frame
	void Update () {
    	// The countdown runs only between clips, so each delay is measured from the end of the
    	// previous play, not its start.
    	if (m_bPlaying && m_bRandom && GlobalSettings.Volume == GlobalSettings.VolumeSetting.On && !audio.isPlaying && !m_bMuted) {
    	    m_fTimeUntilNextPlay-=Time.deltaTime;
    	    
    	    if(m_fTimeUntilNextPlay<0)
    	    {
    	        audio.Play();

                SelectNextTimeToPlay();
    	        
    	    }
    	}
	}
	
	// Three public functions for other scripts
	public void Play() {
        m_bPlaying = true;
        
    	if(m_bRandom)
    	{
            // Set a time until the next play!
            SelectNextTimeToPlay();	    		
    	}
    	else
    	{
            if (GlobalSettings.Volume == GlobalSettings.VolumeSetting.On) {
                audio.Play();
            }
        }
    }
    
    public void Stop() {
        m_bPlaying = false;
        audio.Stop();
    }
    
    public void Mute(bool bMute) {
        if(bMute!=m_bMuted)
        {
            if(bMute)
            {
                // The current volume is saved so unmuting can restore it; the m_bMuted check stops
                // a repeated mute from overwriting it with zero.
                m_fPrevVolume=audio.volume;
                audio.volume=0;
            }
            else
            {
                audio.volume=m_fPrevVolume;
            }
            
            m_bMuted=bMute;
        }
    }
    
	void SelectNextTimeToPlay()
	{
	    // The float overload is used, so a range of 3 to 8 gives any delay from 3.0 to 8.0
	    // seconds.
	    m_fTimeUntilNextPlay=Random.Range((float)m_RandomIntervalMin,(float)m_RandomIntervalMax);
	}
}
