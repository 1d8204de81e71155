/*
 * Plays a looping warning sound that follows the bomb warning state. When UpdateWarningSound is
 * given a new state, it cross-fades from the old state's sound to the new one. While in danger, it
 * raises the warning volume as more bombs are present.
 */
using UnityEngine;

public class BombWarningSounds : MonoBehaviour 
{
	public AudioSourceHelper m_BombWarningSound;
	public AudioSourceHelper m_BombExplosionImminentSound;
    public float m_fCrossFadeTime = 0.1f;

	BombWarning.eWarningState m_WarningState;
	AudioSourceHelper[] m_WarningStateSounds;
	
	void Awake()
	{
		// Indexed by eWarningState cast to int: Safe (0) has no sound, Danger (1) the warning
		// loop, Detonate (2) the imminent-explosion sound.
		m_WarningStateSounds = new AudioSourceHelper[]
		{
			null,
			m_BombWarningSound,
			m_BombExplosionImminentSound
		};
	}

	public void ResetWarningSound()
	{
		for (int i = 0; i < m_WarningStateSounds.Length; i++)
		{
			AudioSourceHelper helper = m_WarningStateSounds[i];
			if (helper != null)
			{
				helper.Stop();
			}
		}
		m_WarningState = BombWarning.eWarningState.Safe;
	}
	
	public void StopWarningSound()
	{
		// Fades out only the sound of the state last set; m_WarningState itself is left unchanged.
		AudioSourceHelper helper = m_WarningStateSounds[(int)m_WarningState];
		if (helper != null)
		{
            helper.FadeOutAndStop(0.3f);
		}
	}

	public void UpdateWarningSound(BombWarning.eWarningState warningState, int bombCount)
	{
        // The table is built in Awake, so calls made before then do nothing.
        if (m_WarningStateSounds == null)
        {
            return;
        }

        if (warningState != m_WarningState)
        {
            AudioSourceHelper helper = m_WarningStateSounds[(int)m_WarningState];
            if (helper != null)
            {
                helper.FadeOut(m_fCrossFadeTime);
            }

            AudioSourceHelper nextHelper = m_WarningStateSounds[(int)warningState];
            if (nextHelper != null)
            {
                nextHelper.FadeIn(m_fCrossFadeTime);
            }
            m_WarningState = warningState;
        }

        if (m_WarningState == BombWarning.eWarningState.Danger)
        {
            // The volume is capped by the Min: 2 bombs give 0.4, 3 give 0.7, and 4 or more give
            // 1.0.
            float targetVolume = 0.4f + (0.3f * Mathf.Min(bombCount - 2, 2));
            m_BombWarningSound.TargetVolume = targetVolume;
        }
	}

    public void Mute(bool bMute)
    {
        m_BombWarningSound.Mute(bMute);
        m_BombExplosionImminentSound.Mute(bMute);
    }
}
