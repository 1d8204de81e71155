/*
 * Per-waypoint comic frame, wait time and move duration for ComicCameraAnim.
 */
using UnityEngine;

public class ComicCameraPos : MonoBehaviour {
	
	public int			ComicFrame;
	public float		WaitTime;
	
	public float	MoveDuration;
}
