using UnityEngine;

namespace CyraRel 
{
	// Empty Class

	
	public class HTEmpty
	{
		
	}
}
