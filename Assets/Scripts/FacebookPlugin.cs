/*
 * On Android only, init creates a Java Facebook helper object and passes it the app ID; Dispose
 * releases it.
 */
using UnityEngine;

public class FacebookPlugin : System.IDisposable
{
	AndroidJavaObject cls_fb;
	public FacebookPlugin()
	{}
	
	public void init(string FB_ID)
	{
		if(Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		cls_fb = new AndroidJavaObject("com.facebook.cyrarel.CyraRelFB");
		cls_fb.Call ("init",FB_ID);
	}
	
	public void Dispose()
	{
		if (cls_fb != null)
		{
			cls_fb.Dispose ();
		}
	}
}
