/*
 * Starts the Sunset clip at speed zero so it moves only when setNormalizedTime scrubs it, where 0
 * is the start of the clip and 1 the end; without the clip, calls do nothing.
 */
using UnityEngine;

public class SunsetScript : MonoBehaviour
{
    private AnimationState anim_state;

    // Use this for initialization
    private void Start()
    {
        if (animation != null)
        {
            animation.playAutomatically = false;
            animation.Play ("Sunset");
            anim_state = animation ["Sunset"];
            if (anim_state != null)
            {
                anim_state.speed = 0.0f;
            }
        }    
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void setNormalizedTime (float value)
    {
        if (anim_state != null)
        {
            anim_state.normalizedTime = value;
        }
    }    
}
