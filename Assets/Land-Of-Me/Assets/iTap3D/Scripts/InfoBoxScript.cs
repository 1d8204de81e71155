/*
 * Copies the public text string into the assigned TextMesh every frame.
 */
using System;
using UnityEngine;

public class InfoBoxScript : MonoBehaviour
{
	public TextMesh	textMesh;
	public String	text		=	String.Empty;
		
	void Start()
	{
	}
	
	void Update()
	{
		if (textMesh != null)
		{
			textMesh.text	= text;
		}
	}
}
