/*
 * At start, gives the clip's animation state a random speed between 0.8 and 1.2 and a random
 * starting point in the clip.
 */
using UnityEngine;


public class AnimationRandomizerScript : MonoBehaviour 
{
	public AnimationClip clip;
	
	void Start()
	{
		if ((this.animation != null) && (clip != null))
		{
			AnimationState state = this.animation[clip.name];
			if (state != null)
			{
				state.speed = 0.8f + Random.Range(0.0f, 0.4f);
				state.normalizedTime = Random.Range(0.0f, 1.0f);
			}
		}
	}
	
	void Update () 
	{
	}
}
