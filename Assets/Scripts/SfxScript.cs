using UnityEngine;

/// <summary>
/// This class is for providing hooks to play sounds when the underlying game logic
/// can't i.e. swapping gems etc so we can provide nice sound feedback
/// </summary>
public class SfxScript : MonoBehaviour
{	
	/// <summary>
	/// Sound to play when swapping two gems
	/// </summary>
	public AudioClip swapGemSound;
	
	/// <summary>
	/// Sound to play when catching a normal gem
	/// </summary>
	public AudioClip catchGemSound;

	/// <summary>
	/// Sound to play when gems hit each other when falling
	/// </summary>
	public AudioClip gemClink;

	/// <summary>
	/// Requests are latched and played on the next Update, so repeated requests for one sound
	/// within a frame play it once.
	/// </summary>
	private bool bPlayClink;
	private bool bPlaySwap;
	private bool bPlayCatch;

	// Use this for initialization
	void Start ()
	{
		bPlayClink = false;
		bPlaySwap = false;
		bPlayCatch = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( bPlayClink )
		{
			// play clink sound
			if ( gemClink != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off )
			{
				AudioSource.PlayClipAtPoint( gemClink, transform.position );
			}
			// The flag is cleared even when muted or without a clip, so requests made while the
			// sound is off are dropped, not queued.
			bPlayClink = false;
		}
			
		if ( bPlaySwap )
		{
			// play swap sound
			if ( swapGemSound != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off )
			{
				AudioSource.PlayClipAtPoint( swapGemSound, transform.position, 1.0f );
			}
			bPlaySwap = false;
		}
			
		if ( bPlayCatch )
		{
			// play normal catch sound
			if ( catchGemSound != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off )
			{
				AudioSource.PlayClipAtPoint( catchGemSound, transform.position, 1.0f );
			}
			bPlayCatch = false;
		}
	}
	
	public void playClink() { bPlayClink = true; }
	public void playSwap() { bPlaySwap = true; }
	public void playCatch() { bPlayCatch = true; }
}
