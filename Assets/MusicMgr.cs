/*
 * Keeps one persistent music player that loops one clip per mode, indexing m_listAudioClips by the
 * mode's integer value. Play starts a clip silent, and Update raises it by frame time until it
 * reaches m_fVolume. Stop sets up a fade-out, and Transit chains a fade-out with a Play of the
 * next mode once silence is reached. Volume follows the global on/off setting through an event.
 * Update also watches the frame rate and sets Settings.LowSpec when it stays low, after which Play
 * no longer starts clips.
 */
using UnityEngine;


public class MusicMgr : MonoBehaviour
{
    public enum MusicModeEnum
    {
        /// <summary>
        /// None marks the no-music state.
        /// </summary>
        None = -1,
        Menu = 0,
        GameLocation1 = 1,
        GameLocation2 = 2,
        GameLocation3 = 3,
        GameLocation4 = 4
    }
   
    public const float fMAX_SPEED = 1f;
    public const float fMIN_SPEED = 0.0001f;
    public float m_fMasterVolume = 1.0f;
    public AudioClip[] m_listAudioClips;
    public float m_fDefaultFadeOutSpeed = 1.0f;
    public float m_fDefaultFadeInSpeed = 1.0f;
 
    /// <summary>
    /// Level at which fade-ins stop. Switching sound off leaves this value unchanged.
    /// </summary>
    private float m_fVolume;
    /// <summary>
    /// Level before the master volume is applied; the source receives this value times
    /// m_fMasterVolume.
    /// </summary>
    private float m_fCurrentVolume;
    private MusicModeEnum m_eMusicMode = MusicModeEnum.None;
    /// <summary>
    /// Both fade fields are durations in seconds for a full 0-to-1 change, not rates, and -1 means
    /// no fade is running.
    /// </summary>
    private float m_fFadeOutSpeed = -1;
    private float m_fFadeInSpeed = -1;
    private bool m_bIsPaused;
    private AudioSource m_audioSource;
    private bool m_bIsTransition;
    /// <summary>
    /// This field and the next hold the fade-in and mode to use once the current fade-out reaches
    /// silence.
    /// </summary>
    private float m_fFadeInSpeedAfterTransition;
    private MusicModeEnum m_eMusicModeAfterTransition;
    private float m_averageFPS = 60f;
    private float m_lowPointFPS = 60f;
       
    private static MusicMgr m_Instance = null;
    public static MusicMgr getSingleton
    {
        get
        {
            return m_Instance;
        }
    }

    public bool IsInModeOrTransitingToMode(MusicModeEnum musicMode)
    {
        if (m_bIsTransition)
        {
            return m_eMusicModeAfterTransition == musicMode;
        }
        else
        {
            return m_eMusicMode == musicMode;
        }
    }

    private void Awake()
    {
        // A later copy destroys itself and leaves the first instance in place.
        if (m_Instance != null && m_Instance != this)
        {
            Debug.Log("There should only be one instace of music mgr, please remove this object from the Hierarchy if it exist, other wise something went wrong");
            Destroy(gameObject);
            return;
        }
        m_Instance = this;
        m_audioSource = gameObject.GetComponent<AudioSource>();

        m_audioSource.loop = true;

        GlobalSettings.volumeChangedEvent += VolumeEvent;

        if (m_listAudioClips == null)
        {
            Debug.LogError("There are no music files to play");
        }
        
        // Survives scene loads, so music and fades carry across levels.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        float fVolume = GlobalSettings.Volume != GlobalSettings.VolumeSetting.On ? 0.0f : 1.0f;
        m_fVolume = fVolume; // master volume changes this value is used to retain volume
        SetCurrentVolume(fVolume);
    }

    private void OnApplicationQuit()
    {
        if (MusicMgr.m_Instance != null)
        {
            GlobalSettings.volumeChangedEvent -= VolumeEvent;
            Destroy(gameObject);
        }
    }

    private void VolumeEvent(GlobalSettings.VolumeSetting eVolume)
    {
        if (eVolume == GlobalSettings.VolumeSetting.On)
        {
            m_fVolume = 1.0f;
            SetCurrentVolume(1.0f);
        }
        else
        {
            // Turning sound off zeroes the current level but leaves m_fVolume as it was.
            SetCurrentVolume(0.0f);
        }
    }

    public void EnsureStoppedIfDisabled()
    {
        if (GlobalSettings.Volume != GlobalSettings.VolumeSetting.On)
        {
            m_bIsPaused = false;
            StopNow();
        }
    }

    public void EnsurePlaying(MusicModeEnum eMusicMode)
    {
        if (GlobalSettings.Volume == GlobalSettings.VolumeSetting.On)
        {
            if (m_audioSource != null)
            {
                // Restarts only when nothing is playing, or when a different mode is current or
                // pending.
                if (!m_audioSource.isPlaying || !IsInModeOrTransitingToMode(eMusicMode))
                {
                    m_bIsPaused = false;
                    StopNow();
                    m_fVolume = 1.0f;
                    Play(eMusicMode);
                }
            }
        }
    }

    private void  SetCurrentVolume( float fVolume)
    {
        m_fCurrentVolume = fVolume;
        m_audioSource.volume = fVolume * m_fMasterVolume;
    }

    private void Update()
    {
        // Fades advance only while the clip is playing and not paused.
        if ( m_audioSource.isPlaying && !IsPaused)
        {
            if (m_fFadeOutSpeed > 0)
            {
                // Example: a fade-out duration of 2 and a 0.1-second frame lower the level by
                // 0.05.
                float fCurrentVoulme = m_fCurrentVolume - Time.deltaTime / m_fFadeOutSpeed;

                if (fCurrentVoulme <= 0)
                {
                    fCurrentVoulme = 0;
                    m_fFadeOutSpeed = -1;
                    // On reaching silence the clip stops, and in a transition the pending mode
                    // then starts with its stored fade-in.
                    m_eMusicMode = MusicModeEnum.None;
                    m_audioSource.Stop();

                    if (m_bIsTransition)
                    {
                        m_bIsTransition = false;
                        Play(m_eMusicModeAfterTransition, m_fFadeInSpeedAfterTransition);
                    }
                }

                SetCurrentVolume(fCurrentVoulme);
            }
            else if( m_fFadeInSpeed > 0)
            {
                float fCurrentVoulme = m_fCurrentVolume + Time.deltaTime / m_fFadeInSpeed;

                // Fade-in stops at m_fVolume, not at 1.
                if (fCurrentVoulme >= m_fVolume)
                {
                    fCurrentVoulme = m_fVolume;
                    m_fFadeInSpeed = -1;
                }
                SetCurrentVolume(fCurrentVoulme);
            }
        }

        // figure out low spec using fps - usually below 10 at startup because of shader comp.
        if (!Settings.LowSpec)
        {
            // Frame rate is floored at 5 fps so that one long frame cannot drag the average down
            // far. Example: an average of 60 and a 5 fps frame give (900 + 5) / 16, about 56.6.
            float fFrameRate = Mathf.Max(1/Time.deltaTime, 5f);
            m_averageFPS = (m_averageFPS * 15  + fFrameRate) / 16;  // running average over last 16 frames
            m_lowPointFPS = Mathf.Min(m_lowPointFPS, m_averageFPS);
            // The lowest average seen is kept, so one dip under 15 sets LowSpec, and the check
            // then stops running.
            if (m_lowPointFPS < 15)
            {
                Settings.LowSpec = true;
            }
        }
    }

    public void Transit (MusicModeEnum eMusicMode)
    {
        Transit(eMusicMode, m_fDefaultFadeOutSpeed, m_fDefaultFadeInSpeed);
    }
    
    public void Transit(MusicModeEnum eMusicMode, float fFadeOutSpeed, float fFadeInSpeed)
    {
        // Asking for the current mode does nothing. If nothing is playing, the new mode starts at
        // once with its fade-in.
        if (eMusicMode != m_eMusicMode)
        {
            if (m_audioSource.isPlaying)
            {
                m_bIsTransition = true;
                m_fFadeInSpeedAfterTransition = fFadeInSpeed;
                m_eMusicModeAfterTransition = eMusicMode;
                Stop(fFadeOutSpeed);
            }
            else
            {
                Play(eMusicMode, fFadeInSpeed);
            }
        }
    }

    public void Stop()
    {
        Stop(m_fDefaultFadeOutSpeed);
    }

    public void Stop(float fFadeOut)
    {
        // Clamped to fMIN_SPEED so that a zero or negative request still gives a positive duration
        // and a near-instant fade.
        m_fFadeOutSpeed = Mathf.Max(fFadeOut, fMIN_SPEED); ;
    }

    public void StopNow()
    {
        // Does nothing while paused or while no clip is playing.
        if (m_audioSource.isPlaying && !IsPaused)
        {
            m_bIsTransition = false;
            m_fFadeOutSpeed = m_fFadeInSpeed = -1;
            m_eMusicMode = MusicModeEnum.None;
            m_audioSource.Stop();
            SetCurrentVolume(0.0f);
        }
    }

    public void Play(MusicModeEnum eMusicMode)
    {
        Play(eMusicMode, m_fDefaultFadeInSpeed);
    }

    public void Play(MusicModeEnum eMusicMode, float fFadeIn)
    {
        if (m_bIsPaused && eMusicMode == m_eMusicMode)
        {
            Resume();
        }
        else
        {
            // Modes at or past the clip count are ignored.
            if (m_listAudioClips != null && (int)eMusicMode < m_listAudioClips.Length)
            {
                m_bIsPaused = false;
                m_eMusicMode = eMusicMode;
                m_fFadeInSpeed = m_fFadeOutSpeed = -1;
                m_bIsTransition = false;

                if (m_audioSource.isPlaying)
                {
                    m_audioSource.Stop();
                }

                m_audioSource.clip = m_listAudioClips[(int)eMusicMode];
                SetCurrentVolume(0.0f);
                // The clip and mode are still set when sound is off or the device is low-spec, but
                // nothing plays and no fade-in starts.
                if (GlobalSettings.Volume == GlobalSettings.VolumeSetting.On && !Settings.LowSpec)
                {
                    m_audioSource.Play();
                    m_fFadeInSpeed = Mathf.Max(fFadeIn, fMIN_SPEED);
                }
            }
        }
    }

    public void Resume()
    {
        if (m_bIsPaused)
        {
            m_bIsPaused = false;
            if (GlobalSettings.Volume == GlobalSettings.VolumeSetting.On)
            {
                m_audioSource.Play();
            }
        }
    }

    public void Pause()
    {
        if (!m_bIsPaused)
        {
            m_bIsPaused = true;
            if (m_audioSource.isPlaying)
            {
                m_audioSource.Pause();
            }
        }
    }

    public bool IsPaused
    {
        get { return m_bIsPaused; }
    }

    public bool IsPlaying
    {
        get { return m_audioSource.isPlaying; }
    }

    public float Volume
    {
        get { return m_fVolume; }

        set
        {
            m_fVolume = Mathf.Clamp01(value);
            SetCurrentVolume(m_fVolume);
        }
    }

    public static void TransitToInGameMusic()
    {
        TransitToInGameMusic(m_Instance.m_fDefaultFadeOutSpeed, m_Instance.m_fDefaultFadeInSpeed);
    }

    public static void TransitToInGameMusic( float fFadeOutSpeed, float fFadeInSpeed )
    {
        // Location 0 maps to GameLocation1, and each following location maps to the next mode. The
        // singleton must already exist.
        MusicModeEnum eGameLocation = (MusicModeEnum)((int)MusicModeEnum.GameLocation1 + (int)Settings.Location);
        getSingleton.Transit(eGameLocation, fFadeOutSpeed, fFadeInSpeed);
    }

}
