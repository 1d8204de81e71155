/*
 * Evaluates a Catmull-Rom curve through the positions of a list of transforms. The curve is
 * addressed by one parameter u, running from 0 to 1 and spread by approximate arc length.
 * initialiseSpline measures every section, and it must run before sampling. At least two
 * transforms are needed.
 */
using UnityEngine;

[System.Serializable]
public class Spline
{	
	public Transform[] transforms;
	
	private Vector3[] m_points;
	public float Length
	{
		get {
			return m_length;
		}
	}
	private float m_length;
	private float[] m_sectionLength;

	private float[] m_sectionStart;
	
	private int nPoints;
	private int nSections;
	

	public void initialiseSpline()
	{
		if(transforms != null)
		{
			// Positions are recopied only when the transform count changes. After moving
			// transforms, call updateSpline, then initialiseSpline again to remeasure.
			if(m_points == null || m_points.Length != transforms.Length)
			{
				m_points = new Vector3[transforms.Length];
				nPoints = m_points.Length;
				updateSpline();
			}
		}

		if(m_sectionLength == null || m_sectionLength.Length != m_points.Length-1)
		{
			nSections = m_points.Length-1;
			m_sectionLength = new float[nSections];
			m_sectionStart = new float[nSections];
		}

		calculateLength();
 	}
	
	public void updateSpline()
	{
		int i = 0;
		foreach(Transform tf in transforms)
		{
			m_points[i] = tf.position;
			i++;
		}

		updateEndPoints();
	}

	private Vector3 p0, p1;
	
	private void updateEndPoints()
	{
		nPoints = m_points.Length;
		nSections = nPoints - 1;

		// Mirrors the second point through the first, so points (0,0,0),(1,0,0) give a phantom
		// (-1,0,0). The far end is mirrored the same way.
		p0 = m_points[0] - (m_points[1] - m_points[0]);
		p1 = m_points[nPoints-1] + (m_points[nPoints-1] - m_points[nPoints-2]);
    }
	
	
	/// <summary>
	/// getSection reuses this buffer, so each result is overwritten by the next call.
	/// </summary>
	private Vector3[] section_points = new Vector3[4];
 
	private void calculateLength()
	{
		Vector3[] sectionpoints;
		int numSegments = 10;
		m_length = 0;
	
		for(int i=0; i<nSections; i++)
		{
			sectionpoints = getSection(i);
			
			Vector3 prev = sectionpoints[1];
			
			float sectiondistance = 0;
			// Approximates each section by ten straight chords, starting from its first point at u
			// = 0.
			for(int time=1; time<=numSegments; time++)
			{
				float u = (float)time / (float)numSegments;
				Vector3 p = getPosition(sectionpoints, u);
				
				sectiondistance += (p - prev).magnitude;
				prev = p;
			}
			
			m_sectionLength[i] = sectiondistance;
			m_length += sectiondistance;
		}
		
		// Converts starts and lengths into fractions of the total, so the last start plus its
		// length reaches 1.
		float n = 0;
		for(int i=0; i<nSections; i++)
		{
			m_sectionStart[i] = n / m_length;
			n += m_sectionLength[i];
			
			m_sectionLength[i] = m_sectionLength[i] / m_length;
		}
	}
	
	Vector3[] getSection(int i)
	{
		int p0 = i-1;
		int p1 = i+0;
		int p2 = i+1;
		int p3 = i+2;

		section_points[0] = p0<0 ? this.p0 : m_points[p0];
		section_points[1] = m_points[p1];
		section_points[2] = m_points[p2];
		section_points[3] = p3>=nPoints ? this.p1 : m_points[p3];

		return section_points;
	}
	
	public static Vector3 getPosition(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
	{
		Vector3[] p = new Vector3[4]{p0, p1, p2, p3};
		return getPosition(p, u);
	}
	
	public static Vector3 getPosition(Vector3[] p, float u)
	{
		// Catmull-Rom basis with tension one half: u = 0 yields p[1] and u = 1 yields p[2].
		Vector3 pos = 0.5f *
			(
				(2*p[1]) +
				(-p[0] + p[2]) * (u) +
				(2*p[0] - 5*p[1] + 4*p[2] - p[3]) * (u*u) +
				(-p[0] + 3*p[1]- 3*p[2] + p[3]) * (u*u*u)
			);
		
		return pos;
	}
	
	//0 <= u <= 1
	public Vector3 getPosition(float u)
	{
		u = Mathf.Clamp(u, 0,1);

		// Guesses the section by count, then steps to the one covering u. A section starting at
		// 0.3 with length 0.4 maps u = 0.5 to local 0.5.
		int i = Mathf.Clamp((int)(u * (nSections)), 0, nSections-1);
		
		while(u < m_sectionStart[i] && i>0)
			i--;
		while(i < nSections-1 && u >= m_sectionStart[i+1])
			i++;

		Vector3[] section_points = getSection(i);
		
		u = (u - m_sectionStart[i]) / m_sectionLength[i];
		return getPosition(section_points, u);
	}
	
	public void getPositions(Vector3[] array)
	{		
		int n = array.Length-1;
		int i = 0;

		Vector3[] section_points = getSection(i);
		float u_mult = 1 / m_sectionLength[i];

		for(int k=0; k<=n; k++)
		{
			float u = (float)k / (float)n;
			
			// Samples come in increasing u, so the section index only moves forward.
			while(u >= m_sectionStart[i] + m_sectionLength[i] && i < nSections-1)
			{
				i++;
				section_points = getSection(i);
				u_mult = 1 / m_sectionLength[i];
			}

			float u2 = (u - m_sectionStart[i]) * u_mult;

			array[k] = getPosition(section_points, u2);
		}
	}
}
