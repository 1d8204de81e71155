/*
 * Swings the object about z between MinAngle and MaxAngle, reversing the speed whenever the angle
 * passes a limit.
 */
using UnityEngine;

public class RotationScript : MonoBehaviour {
    public float RotationSpeeed = 5.0f;
    public float MinAngle = -10.0f;
    public float MaxAngle = 10.0f;

    private Transform objectTransform;
    private float fSpeed;
    private float m_fRotation;

    // Use this for initialization
    void Start () {
		fSpeed = RotationSpeeed;
		objectTransform = gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () {
		m_fRotation += fSpeed * Time.deltaTime;
		
		Quaternion rotationQuat=Quaternion.identity;
		rotationQuat.eulerAngles=new Vector3(0.0f, 0.0f, m_fRotation);
		objectTransform.rotation=rotationQuat;
		
		// Reversal is checked after the move, so the angle can overshoot by one frame's step; at
		// speed 5 with 0.1 s frames, an angle of 10.5 triggers the turn back.
		if (fSpeed > 0.0f) {
			if (m_fRotation > MaxAngle)
				fSpeed = -fSpeed;	
		} else {
			if (m_fRotation < MinAngle)
				fSpeed = -fSpeed;
		}
	}
}
