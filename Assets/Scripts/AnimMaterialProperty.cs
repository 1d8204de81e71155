/*
 * Each frame, copies m_Alpha into the alpha of the renderer's material colour whenever it differs
 * from the last applied value.
 */
using UnityEngine;

public class AnimMaterialProperty : MonoBehaviour {

	public float m_Alpha = 1.0f;
	private float m_AlphaPrev = 1.0f;
	
	void Update () {
		if (m_Alpha != m_AlphaPrev)
		{
			SetAlpha(m_Alpha);
		}
	}
	
	public void SetAlpha(float alpha)
	{
		Material mat = renderer.material;
		Color col = mat.color;
		col.a = alpha;
		mat.color = col;
		m_AlphaPrev = m_Alpha = alpha;
	}
}
