/*
 * Drives one entry of a catch list: a fish image, a quantity label with a shadow copy, and an
 * extra text mesh. Callers toggle fish and text visibility separately and set Quantity to update
 * the labels. HideFishForFlash blanks the fish renderer without deactivating anything.
 */
using UnityEngine;

public class CatchItemScript : MonoBehaviour 
{
	public TextMesh m_TextMesh;
	public TextMesh m_TextShadowMesh;
	public TextMesh m_XTextMesh;
	public Renderer FishRenderer;

	/// <summary>
	/// Last quantity written to the labels. It is -1 until a value is set.
	/// </summary>
	int last = -1;

	public void ShowFishAndText(bool bShowFish, bool bShowText)
	{
		gameObject.active = bShowFish;

		if (FishRenderer != null)
		{
			FishRenderer.gameObject.active = bShowFish;
		}

		if (m_TextMesh != null)
		{
			m_TextMesh.gameObject.active = bShowText;
		}
		
		if (m_TextShadowMesh != null)
		{
			m_TextShadowMesh.gameObject.active = bShowText;
		}
		
		if (m_XTextMesh != null)
		{
			m_XTextMesh.gameObject.active = bShowText;
		}
	}
	
	public int Quantity
	{
		get {return last; }
		set 
		{ 
			if (value != last)
			{
				if (m_TextMesh != null)
				{
					string stringValue = value.ToString();
					m_TextMesh.text = stringValue;
					last = value;
					
					if (m_TextShadowMesh != null)
					{
						m_TextShadowMesh.text = stringValue;
					}
				}
				
				// A quantity of zero or less deactivates the whole item recursively and a positive
				// one reactivates it, but only when the active flag differs.
				bool bQualtityNotZero = value > 0;
				GameObject go = gameObject;
				if (bQualtityNotZero != go.active)
				{
					go.SetActiveRecursively(bQualtityNotZero);
				}
			}
		}
	}
	
	public bool HideFishForFlash
	{
		get { return !FishRenderer.enabled; }
		set { FishRenderer.enabled = !value; }
	}
}
