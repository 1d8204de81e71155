/*
 * Rotates an object so its forward axis points toward the camera, or directly away from it.
 */
using UnityEngine;

public class Utils {

	public static void FaceCamera(GameObject obj, Camera cam)
	{
		Vector3 dir = cam.transform.position - obj.transform.position;
		dir.Normalize();
		
		obj.transform.rotation = Quaternion.LookRotation(dir);
	}

	
	public static void FaceAwayFromCamera(GameObject obj, Camera cam)
	{
		Vector3 dir = obj.transform.position - cam.transform.position;
		dir.Normalize();
		
		obj.transform.rotation = Quaternion.LookRotation(dir);
	}
}
