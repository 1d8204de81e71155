/*
 * Static debug switches: an FPS text flag and a test hook returning false.
 */
using UnityEngine;

public class DebugUtils
{
	public static bool m_bShowFPSText = false;		// Debug toggle
	
	public static bool TestButtonThrough()
	{
		return false;
	}
		
}
