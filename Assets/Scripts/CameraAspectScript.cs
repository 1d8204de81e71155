/*
 * Re-fits the camera to the Globals reference resolution before every render: stretch forces the
 * reference aspect, otherwise screens narrower than it get a larger orthographicSize.
 */
using UnityEngine;


public class CameraAspectScript : MonoBehaviour 
{
	public bool stretch = false;
	
	[HideInInspector]
	private float defaultSize = Globals.RefScreenHeight * 0.5f;
	
	void Awake()
	{
		defaultSize = camera.orthographicSize;
	}
	
	void Start()
	{
		updateAspect();
	}
	
	void Update () 
	{
	}
	
	void OnPreRender()
	{
		updateAspect();
	}
	
	void updateAspect()
	{
		if (camera != null)
		{
			float ref_aspect = Globals.RefScreenWidth / Globals.RefScreenHeight;
			
			if (stretch == true)
			{
				camera.aspect = ref_aspect;
			}
			else
			{			
				float aspect = (float)Screen.width / (float)Screen.height;
				
				if (aspect < ref_aspect)
				{
					// E.g. a 16:9 reference on a 4:3 screen with size 5 gives 5*1.778/1.333, about
					// 6.67, so the reference width still fits.
					camera.orthographicSize = (defaultSize * ref_aspect) / aspect;
				}
				else
				{
					camera.orthographicSize = defaultSize;
				}
				
				camera.aspect = aspect;
			}
		}
	}
}
