using UnityEngine;

/// <summary>
/// A pot above one column of the grid. It bobs while the day runs, and it is the slot a gadget
/// from the palette is dropped into: the next fish that column spawns is that gadget.
/// </summary>
public class LobsterPot : MonoBehaviour
{
	[HideInInspector]
	public ItemScript item = null;

	public bool isEmpty()
	{
		return item == null;
	}

	public void clearItem()
	{
		item = null;
	}

	public void DisableAnimation()
	{
		// A pot may have no Animation component.
		if (animation != null)
		{
			animation.Stop();
			animation.enabled = false;
		}
	}

	public void RandomiseAnimStartTimes()
	{
		if (animation != null && animation.clip != null)
		{
			animation.enabled = true;
			animation.Play();
			// Starts at a random point in the clip so the pots do not bob in step.
			animation[animation.clip.name].normalizedTime = Random.Range(0.0f, 1.0f);
		}
	}
}
