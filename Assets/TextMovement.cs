/*
 * Keeps the text at a fixed offset from SyncMovementObject and rotates it with that object as it
 * turns about z.
 */
using UnityEngine;

public class TextMovement : MonoBehaviour {
	public GameObject SyncMovementObject;
	private Transform transformMovement;
	private Transform textTransform;
	
	private Vector3 vec3Displacement;

	// Use this for initialization
	void Start () {
		textTransform = gameObject.transform.GetComponent<TextMesh>().transform;
		
		if (SyncMovementObject != null) {
			transformMovement = SyncMovementObject.transform;
			// The world-space offset is captured once here and rotated again every frame.
			vec3Displacement = textTransform.position - transformMovement.position;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (transformMovement != null) {
			textTransform.rotation = transformMovement.rotation;
			
			// Vector3.Angle is unsigned, so the sign comes from up.x: a tilt toward positive x is
			// a clockwise, negative z rotation.
			float fAngle = Vector3.Angle(Vector3.up, transformMovement.up);
			if (transformMovement.up.x > 0.0f) {
				fAngle = -fAngle;
			}
			
			textTransform.position = transformMovement.position + Quaternion.AngleAxis(fAngle, Vector3.forward) * vec3Displacement;
		}
	}
}
