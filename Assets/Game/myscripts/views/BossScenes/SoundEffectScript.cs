/*
 * Sets up looping ambient sounds for the current location and plays comic-strip sound effects by
 * waypoint number. When the global volume is Off, Start and PlaySoundEffect return at once and
 * RestoreMusicVolume leaves the music alone. Start halves the MusicMgr volume, and
 * RestoreMusicVolume puts it back to 1.
 */
using UnityEngine;

public class SoundEffectScript : MonoBehaviour
{
	public AudioClip[]		AmbientSounds;
	public AudioClip[]	    GlobalSoundEffects;
		
	public AudioClip[]	    VanessaSounds;
	public AudioClip[]	    KiloSounds;
	public AudioClip[]	    McTuskSounds;
	public AudioClip[]	    ClawdSounds;
	
	public AudioSource[]    AmbientVoice;
	
	public void RestoreMusicVolume()
	{
		if (MusicMgr.getSingleton && (GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off))
		{
			MusicMgr.getSingleton.Volume = 1.0f;
		}
	}
	

	void Start()
	{
		if (GlobalSettings.Volume == GlobalSettings.VolumeSetting.Off)
		{
			return;
		}
		
		if (MusicMgr.getSingleton)
		{
			MusicMgr.getSingleton.Volume = 0.5f;
		}
		
		// Slot 0 always gets ambient clip 0 at low volume, and each location fills further slots;
		// numberOfClips says how many slots to start. Antarctic needs four AmbientVoice entries
		// and at least nine AmbientSounds.
		int numberOfClips = 1;
		AmbientVoice[0].clip = AmbientSounds[0];
		AmbientVoice[0].volume = 0.1f;
		
		switch (Settings.Location)
		{
		case Settings.Locations.CiscoPier :
			numberOfClips = 3;
			AmbientVoice[1].clip = AmbientSounds[1];
			AmbientVoice[2].clip = AmbientSounds[2];
			break;
		
		case Settings.Locations.MiamiKeys :
			numberOfClips = 4;
			AmbientVoice[1].clip = AmbientSounds[1];
			AmbientVoice[2].clip = AmbientSounds[3];
			AmbientVoice[3].clip = AmbientSounds[4];
			break;
		
		case Settings.Locations.YellowSea :
			numberOfClips = 3;
			AmbientVoice[1].clip = AmbientSounds[5];
			AmbientVoice[2].clip = AmbientSounds[6];
			break;
			
		case Settings.Locations.Antarctic :
			numberOfClips = 4;
			AmbientVoice[1].clip = AmbientSounds[2];
			AmbientVoice[2].clip = AmbientSounds[7];
			AmbientVoice[3].clip = AmbientSounds[8];
			break;
			
		default :
			// An unknown location still plays slot 0.
			Debug.LogError("incorrect location");
			break;
		}
		
		for (int i = 0; i < numberOfClips; ++i)
		{
			AmbientVoice[i].loop = true;
			AmbientVoice[i].Play();
		}
	}
	
	/// <summary>
	/// ComicCameraAnim passes the index of the waypoint being moved to. MiamiKeys and Antarctic
	/// have no location-specific effect.
	/// </summary>
	public void PlaySoundEffect(int nPosition)
	{
		if (GlobalSettings.Volume == GlobalSettings.VolumeSetting.Off)
		{
			return;
		}
		
		// individual audio clips needed for each character/frame
		switch (Settings.Location)
		{
		case Settings.Locations.CiscoPier :
		
			// at the comic frame 3, alligator bites the boat
			if (nPosition == 3)
			{
				SoundUtil.PlaySFX(VanessaSounds[0]);
			}
			break;
		
		case Settings.Locations.MiamiKeys :
			break;
		
		case Settings.Locations.YellowSea :
		
			if (nPosition == 2)
			{
				SoundUtil.PlaySFX(KiloSounds[0]);
			}
			else if (nPosition == 3)
			{
				SoundUtil.PlaySFX(KiloSounds[1]);
			}
			else if (nPosition == 4)
			{
				SoundUtil.PlaySFX(KiloSounds[2]);
			}
			break;
		}
		
		// Ambient slot 0 rises from 0.1 to 0.4 at waypoint 4, and to 0.7 at waypoint 9.
		if (nPosition == 4)
		{
			AmbientVoice[0].volume = 0.4f;
		}
		
		if (GlobalSoundEffects.Length > 0)
		{
			if (nPosition == 6)
			{			
				// Antarctic and YellowSea use global effect 2 at waypoint 6; other locations use
				// effect 1.
				if (Settings.Location != Settings.Locations.Antarctic && Settings.Location != Settings.Locations.YellowSea)
				{
					SoundUtil.PlaySFX(GlobalSoundEffects[1]);
				}
				else
				{
					SoundUtil.PlaySFX(GlobalSoundEffects[2]);
				}
			}
			
			else if (nPosition == 9)
			{
				AmbientVoice[0].volume = 0.7f;
				SoundUtil.PlaySFX(GlobalSoundEffects[0]);
			}
		}
	}
}
