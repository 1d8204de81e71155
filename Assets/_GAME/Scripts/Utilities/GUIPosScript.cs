/*
 * Places an object in viewport coordinates from a pixel position laid out for a reference screen
 * of screenSize, keeping that position's offset from the centre so the layout stays centred at
 * other resolutions. It runs in edit mode and reapplies the position every Update.
 * setViewPortPosition goes the other way, snapping to the screenSnap grid, and the gizmo draws the
 * reference screen's outline.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIPosScript : MonoBehaviour {
	
	public Camera guiCamera;
	
	public Vector3 screenPosition = new Vector3( 240.0f, 400.0f);
	/// <summary>
	/// Vector2 values give z = 0, so screenSize does not shift screenPosition's z.
	/// </summary>
	public Vector3 screenSnap = new Vector2( 5.0f, 5.0f);
	public Vector3 screenSize = new Vector2( 480.0f, 800.0f);

	
	void Start () {
		Vector3 pos = getViewPortPosition();
		transform.position = pos;
	}
	
	void Update () {
		
		Vector3 pos = getViewPortPosition();
		transform.position = pos;
	}
	
	public void setScreenPosition(Vector3 sp)
	{
		screenPosition = sp;
		
		transform.position = getViewPortPosition();
	}
	
	public void setScreenPosition( float x, float y, float z)
	{
		setScreenPosition( new Vector3( x, y, z));
	}
	
	public Vector3 getViewPortPosition()
	{
		Vector3 pos = new Vector3();
		
		Camera cam = guiCamera;
		if( cam == null)
			cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		if( cam != null)
		{
		
			Vector3 screenCenter = new Vector3( cam.pixelWidth * 0.5f, cam.pixelHeight * 0.5f);
			// On a 1080x1920 screen the centre is (540, 960); the default (240, 400) minus half
			// the size is a zero offset, giving viewport (0.5, 0.5).
			pos = screenCenter + ( screenPosition - (screenSize * 0.5f));
			
			pos = cam.ScreenToViewportPoint( pos);
			// Keeps the object's current depth.
			pos.z = transform.position.z;
		}
		
		return pos;
	}
	
	public void setViewPortPosition( Vector3 v)
	{
		Vector3 scrPos = new Vector3();
		
		Camera cam = guiCamera;
		if( cam == null)
			cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
		if( cam != null)
		{
			scrPos.x = v.x * cam.pixelWidth;
			scrPos.y = v.y * cam.pixelHeight;
			Vector3 screenCenter = new Vector3( cam.pixelWidth * 0.5f, cam.pixelHeight * 0.5f);
			
			scrPos -= screenCenter;
			
			scrPos += (screenSize * 0.5f);
			
			// Rounds to the nearest snap multiple, e.g. 243 with snap 5 gives (243 + 2.5) / 5 =
			// 49, which becomes 245.
			int xPos = (int)((scrPos.x + screenSnap.x *0.5f) / screenSnap.x);
			int yPos = (int)((scrPos.y + screenSnap.y *0.5f) / screenSnap.y);
			
			// Goes through setScreenPosition so the transform is recomputed from the snapped pixel
			// position.
			setScreenPosition( xPos*screenSnap.x, yPos*screenSnap.y, screenPosition.z);
		}
	}
	
	public void OnDrawGizmos()
	{
		GUIPosScript script = this;
		bool bShowBorder = true;
		
		if( script != null && bShowBorder)
		{
			Camera cam = script.guiCamera;
			
			
			if( cam != null)
			{
				Vector3 zero = new Vector3( 0, 0);
				Vector3 max = new Vector3( cam.pixelWidth, cam.pixelHeight);
				Vector3 center = ( zero + max) * 0.5f;
				Vector3 hor = new Vector3( 1, 0) * script.screenSize.x * 0.5f;
				Vector3 vert = new Vector3( 0,1) * script.screenSize.y * 0.5f;		
		
				Vector3 tl = center - hor - vert;
				Vector3 tr = center + hor - vert;
				Vector3 bl = center + hor + vert;
				Vector3 br = center - hor + vert;
				// The corners are projected at depth 100 through the Scene view camera
				// (Camera.current).
				tl.z = 100.0f;
				tl = Camera.current.ScreenToWorldPoint( tl);
			
				tr.z = 100.0f;
				tr = Camera.current.ScreenToWorldPoint( tr);
				
					
				bl.z = 100.0f;
				bl = Camera.current.ScreenToWorldPoint( bl);
				br.z = 100.0f;
				br = Camera.current.ScreenToWorldPoint( br);
				
				Gizmos.color = new Color( 1,0,0);
				
				Gizmos.DrawLine( tl, tr);
				Gizmos.DrawLine( tr, bl);
				Gizmos.DrawLine( bl, br);
				Gizmos.DrawLine( br, tl);
				
			}
		}
	}
}
