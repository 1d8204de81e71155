/*
 * Wraps the attached AudioSource with timed volume fades and a mute multiplier. m_fSetVolume holds
 * the unmuted level, and the source's real volume is kept at that level times m_fMute. FadeIn,
 * FadeOut and FadeOutAndStop set up a fade that Update advances with a normalised timer.
 * TargetVolume changes the default level that FadeIn aims for and can retarget a fade that is
 * already running.
 */
using UnityEngine;

public class AudioSourceHelper : MonoBehaviour
{
    private AudioSource m_Audio;

    private float m_fDefaultVolume;
    private float m_fSetVolume;
    private float m_fMute;

    private float m_fStartVolume;
    private float m_fTargetVolume;
    private float m_fFadeTimer;
    private float m_fFadeDuration;

    private bool m_bFadingVolume;
    private bool m_bStopPlaybackAfterFade;

    void Awake()
    {
        m_Audio = audio;
        m_fDefaultVolume = m_fSetVolume = m_Audio.volume;
        m_fMute = 1;
    }

    void OnDisable()
    {
        if (m_bFadingVolume)
        {
            // A fade cut short by disabling jumps straight to its target.
            m_fSetVolume = m_fTargetVolume;
            m_Audio.volume = m_fTargetVolume * m_fMute;
            m_bFadingVolume = false;
        }
        if (m_Audio != null)
        {
            m_Audio.Stop();
        }
    }

    public AudioClip clip
    {
        get
        {
            if (m_Audio != null)
            {
                return m_Audio.clip;
            }

            return null;
        }

        set
        {
            if (m_Audio != null)
            {
                m_Audio.clip = value;
            }
        }
    }

    public float TargetVolume
    {
        set
        {
            if (!m_bFadingVolume)
            {
                // With no fade running, the new level is applied only when the current level is
                // still within 0.01 of the old default, so a sound whose level was faded or set
                // elsewhere keeps that level.
                if (m_Audio != null && Mathf.Abs(m_fSetVolume - m_fDefaultVolume) < 0.01f)
                {
                    m_fSetVolume = value;
                    m_Audio.volume = value * m_fMute;
                }
            }
            else
            {
                if (m_fTargetVolume > 0.001f) //only allow takeover of fade for non fade out
                {
                    m_fStartVolume = m_fSetVolume;
                    m_fTargetVolume = value;
                    // Retargets from the current level over what is left of the fade. Example: a
                    // 2-second fade that is half done (timer 0.5) becomes a 1-second fade, with
                    // 0.005 seconds as the floor.
                    m_fFadeDuration = Mathf.Max(m_fFadeDuration * (1.0f - m_fFadeTimer), 0.005f);
                    m_fFadeTimer = 0.0f;
                }
            }

            // The default is updated in every case, so a later FadeIn aims at it.
            m_fDefaultVolume = value;
        }
    }

    public bool IsFadingOut()
    {
        return m_bFadingVolume && m_fTargetVolume < 0.01f;
    }

    public void Mute(bool bMute)
    {
        m_fMute = bMute ? 0.0f : 1.0f;
        if (m_Audio != null)
        {
            m_Audio.volume = m_fSetVolume * m_fMute;
        }
    }
    
    public void Stop()
    {
        if (m_Audio != null)
        {
            m_Audio.Stop();
        }
        m_bFadingVolume = false;
    }

    public void FadeIn(float fDuration)
    {
        if (m_Audio != null)
        {
            m_fSetVolume = 0.0f;
            m_Audio.volume = 0.0f;
            if (!m_Audio.isPlaying && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
            {
                m_Audio.Play();
            }
            FadeVolumeTo(m_fDefaultVolume, fDuration);
        }
    }

    public void FadeOut(float fDuration)
    {
        FadeVolumeTo(0.0f, fDuration, false);
    }

    public void FadeOutAndStop(float fDuration)
    {
        FadeVolumeTo(0.0f, fDuration, true);
    }

    private void FadeVolumeTo(float fTargetVolume, float fDuration)
    {
        FadeVolumeTo(fTargetVolume, fDuration, false);
    }

    private void FadeVolumeTo( float fTargetVolume, float fDuration,  bool bStopAfterFade  )
    {
        if (m_Audio != null)
        {
            // Durations under 0.01 seconds are applied at once, with no fade.
            if (fDuration < 0.01f)
            {
                m_fSetVolume = fTargetVolume;
                m_Audio.volume = fTargetVolume * m_fMute;
            }
            else
            {
                m_fStartVolume = m_fSetVolume;
                m_fTargetVolume = fTargetVolume;
                m_fFadeDuration = fDuration;
                m_fFadeTimer = 0.0f;
                m_bFadingVolume = true;
            }
            m_bStopPlaybackAfterFade = bStopAfterFade;
        }
    }

    void Update()
    {
        if (m_bFadingVolume && m_Audio!= null)
        {
            // The timer runs from 0 to 1 whatever the duration. Example: a duration of 2 and a
            // 0.5-second frame add 0.25, putting the level a quarter of the way to the target.
            m_fFadeTimer += Time.deltaTime / m_fFadeDuration;
            if (m_fFadeTimer >= 1.0f)
            {
                m_bFadingVolume = false;
                m_fSetVolume = m_fTargetVolume;
                m_Audio.volume = m_fTargetVolume * m_fMute;

                if (m_bStopPlaybackAfterFade)
                {
                    m_Audio.Stop();
                }
            }
            else
            {
                m_fSetVolume = Mathf.Lerp(m_fStartVolume, m_fTargetVolume, m_fFadeTimer);
                m_Audio.volume = m_fSetVolume * m_fMute;
            }
        }
    }
}
