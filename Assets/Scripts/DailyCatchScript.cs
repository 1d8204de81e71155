/*
 * Tracks a day's catch targets as two index-aligned lists, fish type and remaining quantity, and
 * mirrors them onto the child catch-item slots with the same index. Callers fill the lists with
 * addFishToCatch, then call initialise to show, texture and count the slots; addCaughtFish then
 * lowers the counts as fish are landed. isComplete reads the slot quantities rather than the
 * lists. UpdateFlashingFish is polled each frame to blink the last unfinished target, and clear
 * empties both lists before a new set is added.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class DailyCatchScript : MonoBehaviour
{
    public GameObject fish;

    private Material m_CatchItemMaterial;
    private GemScript[] m_fishes;
    private CatchItemScript[] catchItems;
    private CatchItemScript m_FlashingFish;
    private float m_fFishFlashTimer;
    private List<int> fishToCatch = new List<int>();
    private List<int> fishQuantities = new List<int>();

    public int GetNumFishTypesToCatch()
    {
        return fishToCatch.Count;
    }
    public int GetFishTypeFromIndex(int index)
    {
        return fishToCatch[index];
    }
    public int GetFishQuantityRemainingFromIndex(int index)
    {
        return fishQuantities[index];
    }

    private void Awake()
    {
        // Inactive children are included, so slots that initialise has hidden are still found.
        m_fishes = fish.GetComponentsInChildren<GemScript>(true);
        catchItems = GetComponentsInChildren<CatchItemScript>(true);

        // Reading material yields the first slot's own instance, and every other slot is pointed
        // at that same instance, so one colour change in SetHUDFade fades all slots together.
        m_CatchItemMaterial = catchItems[0].FishRenderer.material;
        for (int i = 1; i < catchItems.Length; ++i)
        {
            catchItems[i].FishRenderer.sharedMaterial = m_CatchItemMaterial;
        }
    }

    /// <summary>
    /// Only alpha changes: 0 hides the slot icons and 1 shows them fully.
    /// </summary>
    public void SetHUDFade(float t)
    {
        Material m = m_CatchItemMaterial;
        Color c = m.color;
        c.a = t;
        m.color = c;
    }

    public GameObject GetTutorialContextObj()
    {
        // Requires at least three catch items.
        return catchItems[2].gameObject;
    }

    public void addFishToCatch(int fish, int quantity)
    {
        fishToCatch.Add(fish);
        fishQuantities.Add(quantity);
    }
	
	public void clear()
	{
    	fishToCatch.Clear();
    	fishQuantities.Clear();
		m_FlashingFish = null;
	}
	
	public void initialise()
    {
		// If the two lists have drifted out of step, slot setup is skipped entirely.
		if (fishToCatch.Count == fishQuantities.Count)
		{
			int a = 0;
			for(a = 0; a < fishToCatch.Count; ++a)
            {
				if (catchItems[a] != null)
				{
					catchItems[a].gameObject.SetActiveRecursively(true);
					catchItems[a].Quantity = fishQuantities[a];
					catchItems[a].HideFishForFlash = false;

					int fishbowlindex = fishToCatch[a];
					// A type index past the end of the fish set leaves the slot's previous UVs in
					// place.
					if (fishbowlindex < m_fishes.Length)
					{
                        Renderer fish = catchItems[a].FishRenderer;
                        TextureUtil.GetFishUVs(fishbowlindex, out Vector2 uvStart,out Vector2 uvScale);
                        PlaneMesh pm = fish.GetComponent<PlaneMesh>();
                        pm.SetUVs(uvStart, uvScale);
                    }
				}
            }
			
			// Unused slots are zeroed as well as hidden, so isComplete, which checks every slot,
			// is not held back by them.
			for(;a < catchItems.Length; ++a)
			{
            	catchItems[a].Quantity = 0;
                catchItems[a].gameObject.SetActiveRecursively(false);
            }
        }
		
		m_FlashingFish = null;
    }
	
	public void RestoreCatchItemMaterials()
	{
	}
	
	public void ShowCatchItems()
	{
        // Only slots that have a target and a remaining count are re-shown.
        int count = fishToCatch.Count;
		for(int i = 0; i < count; ++i)
		{
			CatchItemScript catchItem = catchItems[i];
			if (catchItem != null)
			{
				if (catchItem.Quantity > 0)
				{
					catchItem.gameObject.SetActiveRecursively(true);
				}
			}
        }
	}
	
	public bool addCaughtFish(int fish, out bool bCaughtFinalFishOfType)
	{
		if (fishToCatch.Contains(fish))
		{
			// If a type is listed twice, only its first entry is ever decremented.
			int index = fishToCatch.IndexOf(fish);

            int count = fishQuantities[index];
            // Example: with a target of 2, the first catch returns true with the flag false, the
            // second returns true with the flag true, and any further fish of that type return
            // false.
            if (count > 0)
			{
				--count;
                fishQuantities[index] = count;

				catchItems[index].Quantity = count;
				
				bCaughtFinalFishOfType = ((count == 0) ? true : false);
				return true;
			}
        }
		
		bCaughtFinalFishOfType = false;
		return false;
	}
	
	public bool isComplete()
	{
        foreach (CatchItemScript item in catchItems)
        {
            if (item.Quantity > 0)
            {
                return false;
            }
        }
        return true;
	}
	
	public void UpdateFlashingFish()
	{
		// A flashing slot is chosen only when exactly one target still has fish left; the scan
		// stops as soon as a second one is found.
		if (m_FlashingFish == null)
		{
			int count = fishToCatch.Count;
			int num_unfinished = 0;
			CatchItemScript unfinishedItem = null;
			for(int i = 0; i < count; ++i)
			{
				CatchItemScript catchItem = catchItems[i];
				if ((catchItem != null) && (catchItem.Quantity > 0))
				{
					unfinishedItem = catchItem;
					++num_unfinished;
					if (num_unfinished > 1)
						break;
				}
			}
			
			if (num_unfinished == 1)
			{
				m_FlashingFish = unfinishedItem;
				m_fFishFlashTimer = 0;
			}
		}
		else if (m_FlashingFish.Quantity > 0)
		{
			m_fFishFlashTimer += Time.deltaTime;
			// Toggling every 0.5 s gives one hide-and-show cycle per second, and it stops once
			// that slot's quantity reaches zero.
			if (m_fFishFlashTimer > 0.5f)
			{
				m_fFishFlashTimer = 0.0f;
				m_FlashingFish.HideFishForFlash = !m_FlashingFish.HideFishForFlash;
			}
		}
	}
}
