using UnityEngine;


/// <summary>
/// Repeats objectA along the step from A to B until count objects stand in line.
/// </summary>
[ExecuteInEditMode]
public class ArrayScript : MonoBehaviour 
{
	public GameObject objectA;
	public GameObject objectB;
	
	public int count = 2;
	
	void Awake()
	{
		// copies made in the editor would be saved with the scene and made again on every awake
		if (Application.isPlaying && (objectA != null) && (objectB != null))
		{
			Vector3 offset = objectB.transform.position - objectA.transform.position;
			Vector3 loc = objectB.transform.position + offset;
			
			// A and B already count as two, so a count of 2 or less makes no copies.
			for (int i = 2; i < count; i++)
			{
				GameObject copy = (GameObject)Instantiate(objectA);
				copy.transform.position = loc;
				copy.transform.parent = objectA.transform.parent;
				
				loc += offset;
			}
		}
	}
}
