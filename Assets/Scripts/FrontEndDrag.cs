/*
 * Turns the mouse into a point on the z = 0 plane through uiCamera, or into raw screen pixels
 * without a camera. While this item is being dragged, it passes each frame's movement to the
 * target's updatePos.
 */
using UnityEngine;

public class FrontEndDrag : FrontEndItem
{
	public Camera uiCamera;
	
	public DragTarget target;
	
	Plane plane = new Plane(new Vector3(0, 0, -1), Vector3.zero);
	
	Vector3 startPos = new Vector3();
	
	Vector3 lastPos = new Vector3();
	
	Vector3 delta = new Vector3();
	
	public Vector3 getPosition()
	{
		if (uiCamera != null)
		{
			Ray ray = uiCamera.ScreenPointToRay(Input.mousePosition);
			
			float distance = 0.0f;
			
			plane.Raycast(ray, out distance);
			
			return ray.GetPoint(distance);
		}
		
		return Input.mousePosition;
	}
	
	public override void OnPressed()
	{
		startPos = getPosition();
		// Starting lastPos at the press point means the first OnDrag delta is measured from where
		// the press began.
		lastPos = startPos;
				
		base.OnPressed();
	}
	
	public override void OnDrag()
	{		
		Vector3 newPos = getPosition();
		delta = (newPos - lastPos);
		lastPos = newPos;
		
		if (target != null)
		{
			target.updatePos(delta);
		}
		
		base.OnDrag();
	}
	
	public override void OnReleased()
	{		
		base.OnReleased();
	}	
}
