/*
 * Orients an object from a camera's view direction, optionally limited per axis. updateRotation
 * runs every frame only when m_continuous is set; otherwise it must be called from outside. The
 * camera used is the assigned one, else the first scene camera on this object's layer, else the
 * main camera.
 */
using UnityEngine;


[ExecuteInEditMode]
public class FaceCameraScript : MonoBehaviour 
{
	[SerializeField]
	protected Camera m_camera = null;
	[SerializeField]
	protected bool m_contrainX = false;
	[SerializeField]
	protected bool m_continuous = false;
	[SerializeField]
	protected Vector3 m_defaultForward = new Vector3(0.0f, 0.0f, 1.0f);
	[SerializeField]
	protected bool m_contrainY = true;
	
	void Start () 
	{
	}
	
	void Update () 
	{
		if (m_continuous)
		{
			updateRotation();
		}
	}
	
	public Camera GetCamera()
	{
        if (m_camera == null)
        {
			// We haven't been informed of a camera, hunt through the scene to find a camera on the same layer
			Camera[] cameras = (Camera[]) FindObjectsOfType(typeof(Camera));	
			
			foreach (Camera cam in cameras)
			{
				if (cam.gameObject.layer == gameObject.layer)
				{
					return cam;
				}
			}
			
			return Camera.mainCamera;
		}
		else
		{
			return m_camera;
		}
	}
	
	public virtual void SetCamera(Camera cam)
	{
		m_camera = cam;	
	}
		
	public void updateRotation()
	{
		// With both constraints the camera is ignored and the object simply faces
		// m_defaultForward.
		if (m_contrainX & m_contrainY)
		{
			transform.rotation = Quaternion.LookRotation(m_defaultForward);
		}
		else
		{
			Camera cam = GetCamera();
			
            Vector3 desiredUp = cam.transform.forward;
            desiredUp.Normalize();

            if (m_contrainY)
            {
                // Removes the camera-forward component along the axis perpendicular to
                // m_defaultForward and world up; with the default (0,0,1) that axis is (-1,0,0),
                // so the x part is dropped.
                Vector3 localUpForwardCrossRight = Vector3.Cross(m_defaultForward, Vector3.up);
                localUpForwardCrossRight.Normalize();
                desiredUp = desiredUp - localUpForwardCrossRight * Vector3.Dot(localUpForwardCrossRight, desiredUp);
                desiredUp.Normalize();
            }

            if (m_contrainX)
            {
                Vector3 localRightForwardCrossRight = Vector3.Cross(m_defaultForward, Vector3.right);
                localRightForwardCrossRight.Normalize();
                desiredUp = desiredUp - localRightForwardCrossRight * Vector3.Dot(localRightForwardCrossRight, desiredUp);
                desiredUp.Normalize();
            }

            transform.rotation = Quaternion.LookRotation(desiredUp);
		}
	}
}
