/*
 * Rebuilds a ribbon mesh every frame from this object's position to the target's position. It is
 * made of m_NumSegments quads along that line, and each inner joint is pushed sideways by a random
 * amount, so the bolt flickers. Vertices are stored as offsets from this object's position, and
 * nothing is drawn or updated while target is null.
 */
using UnityEngine;

/// <summary>
/// A jagged bolt from this object's position to its target, made anew each frame as a strip of quads
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class LightningBolt : MonoBehaviour
{
	public Transform target;
	public int m_NumSegments = 8;
	public float m_Width = 8.0f;
	public float m_Jaggedness = 12.0f;

	private Mesh m_Mesh;

	void Update()
	{
		if (target == null)
		{
			return;
		}

		if (m_Mesh == null)
		{
			m_Mesh = new Mesh();
			GetComponent<MeshFilter>().mesh = m_Mesh;
		}

		Vector3 start = transform.position;
		Vector3 end = target.position;
		Vector3 side = Vector3.Cross(end - start, Vector3.forward);
		side.Normalize();

		Vector3[] verts = new Vector3[(m_NumSegments + 1) * 2];
		Vector2[] uvs = new Vector2[verts.Length];
		int[] tris = new int[m_NumSegments * 6];

		for (int i = 0; i <= m_NumSegments; ++i)
		{
			float t = (float)i / m_NumSegments;
			// The ends get no offset, so the bolt always meets both points. With 8 segments,
			// joints 1 to 7 jitter within plus or minus m_Jaggedness.
			float offset = (i == 0 || i == m_NumSegments) ? 0.0f : Random.Range(-m_Jaggedness, m_Jaggedness);
			Vector3 point = Vector3.Lerp(start, end, t) + side * offset - start;

			verts[i * 2] = point - side * (m_Width * 0.5f);
			verts[i * 2 + 1] = point + side * (m_Width * 0.5f);
			uvs[i * 2] = new Vector2(t, 0.0f);
			uvs[i * 2 + 1] = new Vector2(t, 1.0f);

			if (i < m_NumSegments)
			{
				// Segment i uses its edge pair v, v+1 and the next pair v+2, v+3 as two triangles,
				// so with 8 segments it needs 18 vertices and 48 indices.
				int v = i * 2;
				int tri = i * 6;
				tris[tri] = v;
				tris[tri + 1] = v + 1;
				tris[tri + 2] = v + 2;
				tris[tri + 3] = v + 2;
				tris[tri + 4] = v + 1;
				tris[tri + 5] = v + 3;
			}
		}

		m_Mesh.vertices = verts;
		m_Mesh.uv = uvs;
		m_Mesh.triangles = tris;
		m_Mesh.RecalculateBounds();
	}
}
