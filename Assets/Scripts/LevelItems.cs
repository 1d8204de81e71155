/*
 * Holds a level's rock gems, assigned in the inspector.
 */
using UnityEngine;

public class LevelItems : MonoBehaviour 
{
	public GemScript[] m_Rocks;
}
