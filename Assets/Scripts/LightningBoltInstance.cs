/*
 * Wraps one reusable lightning bolt: a bolt instance and an empty target object it points at, both
 * parented under a given object. Start places both at the start point, and each Update then moves
 * the target toward the end point. After fDuration seconds, End hides both again.
 */
using UnityEngine;

public class LightningBoltInstance
{
	public LightningBolt bolt;
	private Vector3 vOffset = new Vector3(0,0,0);
	private Vector3 vEndPos = new Vector3(0,0,0);
	
	public float m_fTime;
	public bool m_bActive = false;
	
	private GameObject target;
	
	public LightningBoltInstance(LightningBolt objectPrefab, GameObject parentGO)
	{
		target = new GameObject("BoltTarget");
		target.transform.parent = parentGO.transform;
		
		bolt = (LightningBolt)GameObject.Instantiate(objectPrefab);
		
		bolt.transform.parent = parentGO.transform;
		
		bolt.target = target.transform;
		
		End();
	}
	
	public void Start(Vector3 startPos, Vector3 endPos, float offset, float fDuration, Material material)
	{
		// Both ends are shifted back along z by offset, so a positive offset moves the bolt toward
		// negative z.
		vOffset.z = offset;
		
		bolt.transform.position = startPos-vOffset;
		target.transform.position = startPos-vOffset;
		vEndPos = endPos-vOffset;
		
		if (material != null)
		{
			bolt.renderer.material = material;
		}
		
		m_bActive = true;
		m_fTime = fDuration;
		
		bolt.gameObject.SetActiveRecursively(true);
		target.SetActiveRecursively(true);
	}
	
	public void End()
	{
		m_bActive = false;
		m_fTime = 0;
		
		bolt.gameObject.SetActiveRecursively(false);
		target.SetActiveRecursively(false);
	}
	
	public void Update()
	{
		if (m_bActive)
		{
			Vector3 d = vEndPos - target.transform.position;
		
			float l = d.magnitude;
			// Steps the target toward the end at up to 2000 units per second. The length check
			// avoids dividing by zero once it has arrived.
			if (l > 0)
			{
				float overl = 1.0f/l;
				d *= overl;
				
				float speed = 2000 * Time.deltaTime;
				if (l > speed)
				{
					l = speed;
				}
				
				d *= l;
				
				target.transform.position = target.transform.position + d;
			}
			
			m_fTime-=Time.deltaTime;
			if (m_fTime <= 0)
			{
				End();
			}			
		}
	}

}
