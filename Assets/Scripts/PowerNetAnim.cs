/*
 * One-shot net effect: deactivated on Awake, placed on a cell and played by MakeActive, and freed
 * again by PowerNetAnimComplete. m_bUsed marks whether it is taken.
 */
using UnityEngine;

public class PowerNetAnim : MonoBehaviour 
{
	[HideInInspector]
	public bool m_bUsed = false;

	void Awake()
	{
		MakeDeactive();
	}
	
	// Use this for initialization
	void Start() 
	{
		
	}
	
	public void MakeDeactive()
	{
		gameObject.SetActiveRecursively(false);
		m_bUsed = false;
	}
	
	public void MakeActive(CellScript cell)
	{
		gameObject.SetActiveRecursively(true);
		
		transform.position = cell.transform.position;
		animation.Play();
		
		m_bUsed = true;
	}
	
	public void PowerNetAnimComplete()
	{
		MakeDeactive();
	}
}
