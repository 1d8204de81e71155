using UnityEngine;

/// <summary>
/// The recast button's fill: a plane filled from the bottom to AmountFull (the progress to the
/// next recast), tinted m_Colour1 (ready or not) and faded with the HUD by Alpha
/// </summary>
[RequireComponent(typeof(PlaneMesh))]
public class RecastButtonMesh : MonoBehaviour
{
	public Color m_Colour1 = Color.white;

	private float m_fAmountFull = 1.0f;
	private float m_fAlpha = 1.0f;

	public float AmountFull
	{
		get { return m_fAmountFull; }
		set { m_fAmountFull = value; }
	}

	public float Alpha
	{
		get { return m_fAlpha; }
		set { m_fAlpha = value; }
	}

	void Update()
	{
		// The slice is cut only once the filter holds a mesh, but the tint and alpha are still
		// applied every frame.
		if (GetComponent<MeshFilter>().mesh != null)
		{
			GetComponent<PlaneMesh>().verticalSlice(m_fAmountFull);
		}

		Color colour = m_Colour1;
		// Alpha scales the colour's own alpha, so an alpha of 0.5 on a colour with alpha 0.8 gives
		// 0.4.
		colour.a *= m_fAlpha;
		renderer.material.color = colour;
	}
}
