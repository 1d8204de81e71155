/*
 * Orbit camera that keeps aiming at a target and drags an optional light along with it. Update
 * runs Move, then LookAt, then UpdateLight, so the light copies the camera pose only after it has
 * been moved and re-aimed. When moveable is set, left-drag orbits around the target, right-drag
 * pans camera and target together, and the scroll wheel changes the orbit radius first measured in
 * Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraLookAtScript : MonoBehaviour 
{
	[SerializeField]
	private Transform target = null;
	[SerializeField]
	private bool moveable = false;
	[SerializeField]
	private Light light = null;
	
	private Vector3 lastPos = new Vector3(0,0,0);
	private float duration = 0.0f;
	private Vector3 desiredTargetPos = new Vector3(0,0,0);
	private float radius = 1.0f;	
	
	void Start () 
	{
		if (target != null)
		{
			desiredTargetPos.x = target.position.x;
			desiredTargetPos.y = target.position.y;
			desiredTargetPos.z = target.position.z;
			
			radius = (this.transform.position - target.gameObject.transform.position).magnitude;
		}
	}
	
	void Update () 
	{
		Move ();
		
		LookAt ();
		
		UpdateLight();
	}
	
	void Move()
	{
		if ((moveable == true) && (target != null))
		{
			Rotate();
			Pan();
			Zoom();
		}
	}
	
	void Rotate()
	{
		if (Input.GetMouseButtonDown(0))
        {
            lastPos = Input.mousePosition;
            duration = 0;
        }
        else if (Input.GetMouseButton(0))
        {
            Vector3 delta = Input.mousePosition - lastPos;
            
            Vector3 diff = camera.transform.position - target.gameObject.transform.position;
            // Mouse movement turns at 0.25 degrees per pixel: vertical drag tilts about the
            // camera's right axis, horizontal drag spins about world up, so 40 pixels right turns
            // 10 degrees.
            diff = Quaternion.AngleAxis (-delta.y * 0.25f, transform.right) * diff;
            diff = Quaternion.AngleAxis (delta.x * 0.25f, Vector3.up) * diff;           
            
            lastPos = Input.mousePosition;
			duration += Time.deltaTime;
			
			// Must do these here rather than in late-update as we need to draw light after the camera
			camera.transform.position = target.gameObject.transform.position + diff;  
        }
	}
	
	void Pan()
	{
		if (Input.GetMouseButtonDown(1))
        {
            lastPos = Input.mousePosition;
        }
        else if (Input.GetMouseButton(1))
        {
            // Both the previous and current cursor positions are projected onto a plane through
            // the target facing the camera, so the world offset matches the cursor's movement at
            // the target's depth; a missed raycast leaves that point at the origin.
            Plane movePlane = new Plane(-camera.transform.forward, target.gameObject.transform.position);
            
            Vector3 lastPlanePos = Vector3.zero;
            Vector3 currPlanePos = Vector3.zero;            

			float distance = 0.0f;
				
            Ray ray = camera.ScreenPointToRay(lastPos);            
            if (movePlane.Raycast(ray, out distance))
            {
                lastPlanePos = ray.GetPoint(distance);
            }

            ray = camera.ScreenPointToRay(Input.mousePosition);
            if (movePlane.Raycast(ray, out distance))
            {
                currPlanePos = ray.GetPoint(distance);
            }
                   
            Vector3 diff = currPlanePos - lastPlanePos;

			// Actually move the camera and the target
            camera.transform.position -= diff;
            target.transform.position -= diff;
            
            lastPos = Input.mousePosition;
		}
	}
	
	void Zoom()
	{
		Vector3 diff = camera.transform.position - target.gameObject.transform.position;
			
		float scroll = Input.GetAxis("Mouse ScrollWheel");
		// Each scroll unit moves the radius by 2, held at no less than 1; because Zoom runs every
		// frame, it also rescales the camera back to this radius after Rotate or Pan.
		radius -= scroll * 2;
		
		if (radius < 1.0f)
		{
			radius = 1.0f;
		}
		
		diff.Normalize();
		diff *= radius;
		
		camera.transform.position = target.gameObject.transform.position + diff;
	}
	
	void LookAt()
	{
		if (camera != null && target != null)
		{
			Vector3 desiredLookAt = target.gameObject.transform.position - camera.transform.position;
			desiredLookAt.Normalize();

			camera.transform.rotation = Quaternion.LookRotation(desiredLookAt);
		}
	}
	
	void UpdateLight()
	{
		if (light != null)
		{
			light.transform.position = camera.transform.position;
			light.transform.forward = camera.transform.forward;
		}
			
	}
}
