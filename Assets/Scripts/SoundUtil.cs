/*
 * Static helpers play a one-shot sound at the world origin unless the global volume setting is
 * Off. Every overload ends in the clip-and-volume version, which also skips a null clip.
 */
using UnityEngine;

public class SoundUtil
{
	[System.Serializable]
    public class AudioClipAndVolume
    {
        public	AudioClip	m_AudioClip;
        public	float		m_Volume = 1.0f;
    }
	
	public static void PlaySFX( AudioClip audioClip )
	{
		PlaySFX( audioClip, 1.0f );
	}
	
	public static void PlaySFX( AudioClipAndVolume info )
	{
		if ( info != null )
		{
			PlaySFX( info.m_AudioClip, info.m_Volume );
		}
	}
	
	public static void PlaySFX( AudioClip audioClip, float fVolume )
	{
		if ( audioClip != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off )
		{
			AudioSource.PlayClipAtPoint( audioClip, Vector3.zero, fVolume );
		}
	}
}
