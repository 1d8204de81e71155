using UnityEngine;

/// <summary>
/// One star in the end of day result row: lit when it was won, empty when not
/// </summary>
public class ResultStar : MonoBehaviour
{
	public GameObject m_StarOn;
	public GameObject m_StarOff;

	public void ShowStar(bool on)
	{
		// The whole star is activated first, so exactly one of the lit and empty children ends up
		// on.
		gameObject.SetActiveRecursively(true);
		m_StarOn.SetActiveRecursively(on);
		m_StarOff.SetActiveRecursively(!on);
	}
}
