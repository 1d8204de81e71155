/*
 * Turns presses on the high-score table into messages for its parents. Drags of more than 5 units
 * vertically send scrollTable with the movement, while a tap under 0.5s without scrolling sends Up
 * or Down depending on whether the press was above or below this object. Sounds play only when
 * volume is not Off, and the scroll sound is throttled.
 */
using UnityEngine;

public class HiScoreTableDragScript : FrontEndItem {
	
	[HideInInspector]
	public Camera uiCamera;
	public AudioClip scrollSound;
	public AudioClip jumpSound;
		
	/// <summary>
	/// The z = 0 plane; getPosition intersects the camera's mouse ray with it to get a world-space
	/// point.
	/// </summary>
	private Plane plane = new Plane( new Vector3( 0, 0, -1), Vector3.zero);

	[HideInInspector]
	private float downTime;
	
	private Vector3 startPos = new Vector3();
	private Vector3 lastPos = new Vector3();
	private Vector3 delta = new Vector3();

	private float audioDelay;
	
	private bool bScrolled = false;
	
		
	public Vector3 getPosition()
	{
		if( uiCamera != null)
		{
			Ray ray = uiCamera.ScreenPointToRay( Input.mousePosition);
			float d = 0;
			
			plane.Raycast(ray, out d);
			
			return ray.GetPoint( d);
		}
		else
		{
			// Without a camera the raw mouse position in pixels is used.
			return Input.mousePosition;
		}
	}
	
	public override void OnPressed()
	{
		startPos = getPosition();
		lastPos = startPos;
		
		downTime = 0;
		audioDelay = 0;
		
		bScrolled = false;
		
		base.OnPressed();
	}
	
	public override void OnDrag()
	{
		Vector3 currentPos = getPosition();
		// Measured from the last position that sent a scroll, so small movements build up until
		// they pass 5 units.
		delta = currentPos - lastPos;
		if( delta.y > 5.0f || delta.y < -5.0f)
		{
			
			if( scrollSound != null && audioDelay < 0){
				if( GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
				{
					AudioSource.PlayClipAtPoint( 
					scrollSound,
					Vector3.zero										);
					
					// The scroll sound can play at most once every 0.15s.
					audioDelay = 0.15f;
				}
			}
			
			SendMessageUpwards( "scrollTable", delta);
			
			lastPos = currentPos;
			
			bScrolled = true;
		}
		
		downTime += Time.deltaTime;
		audioDelay -= Time.deltaTime;
		
		base.OnDrag();
	}
	
	
	public override void OnReleased()
	{
		if( !bScrolled && downTime < 0.5f)
		{
			// Subtracts half the screen height before comparing with this object's y, e.g. a tap
			// at pixel y 600 on an 800-high screen gives 200.
			startPos.y -= Screen.height/2;
			if( startPos.y > transform.position.y)
			{
				if( jumpSound != null){
					if( GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
					{
						AudioSource.PlayClipAtPoint( 
						jumpSound,
						Vector3.zero										);
					}
				}
				
				SendMessageUpwards( "Up" );
			}
			else if( startPos.y <= transform.position.y)
			{
				if( GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
				{
					if( jumpSound != null)
				{
					
					AudioSource.PlayClipAtPoint( 
						jumpSound,
						Vector3.zero										);

				}
				}

				SendMessageUpwards( "Down" );
			}
		}	
		base.OnReleased();
	}
}
