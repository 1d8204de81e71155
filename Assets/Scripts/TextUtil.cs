// This script object is responsible for scaling text
// note: it doesn't create new font materials so DELETE any method which assigns text.material...it means leaks

using UnityEngine;

public class TextUtil
{
	//------------------
	public static void SetTextAndScaleToFit( TextMesh textMesh, string stringID, float fScaleX, float fMaxWidth )
	{
		// set text
		textMesh.transform.localScale = Vector3.one;
		textMesh.text = LocalizationSystem.getSingleton.getLocalizedString( stringID, LocalizationSystem.LocalizedType.FRONTEND );
		textMesh.gameObject.SetActiveRecursively(true);
		
		Vector3 v3TextSize;
		
		// Renderer bounds are in world space and include the current scale, so the scale is reset
		// to one before measuring, or a second fit would measure already-shrunk text.
		Bounds bounds = textMesh.renderer.bounds;
		v3TextSize = bounds.size;
		
		// scale to fit in maxwidth
		Vector3 v3TextScale = Vector3.one;
		if ( v3TextSize.x > fMaxWidth )
		{
			// Shrinks x and y together to keep the aspect, e.g. text 300 wide with max 200 gets
			// 0.667 on both axes.
			v3TextScale.x = v3TextScale.y = (fMaxWidth / v3TextSize.x);
		}
		
		// Applied after fitting, so a negative fScaleX mirrors the fitted text horizontally.
		v3TextScale.x *= fScaleX;
		
		textMesh.transform.localScale = v3TextScale;
	}
	
	//------------------
	public static void SetTextAndScaleToFit( TextMesh textMesh, string stringID, float fMaxWidth )
	{
		SetTextAndScaleToFit( textMesh, stringID, 1.0f, fMaxWidth );
	}
}
