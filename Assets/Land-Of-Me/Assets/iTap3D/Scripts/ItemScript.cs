using UnityEngine;

/// <summary>
/// A gadget button on the palette (power net, aqua grab or electro zapper) and the charges the
/// player holds of it
/// </summary>
public class ItemScript : MonoBehaviour
{
	public GemType gemType = GemType.Power;
	public TextMesh m_CountText;

	/// <summary>
	/// Hidden from the Inspector and starts at zero charges.
	/// </summary>
	[HideInInspector]
	public int count = 0;
}
