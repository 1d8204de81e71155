/*
 * Level select button that shows one of three icon looks (locked, available, completed), each with
 * an up and a down material. It plays sounds on press and release and passes both events on to the
 * FrontEndItem base. When Globals.isForAmazon is set, a full-game-only button looks locked, plays
 * the error sound on press and never reaches the base handlers. Awake sets the release event name
 * to "On" plus the object's name.
 */
using UnityEngine;

public class LevelSelectButton : FrontEndItem
{
	public TextMesh textItem;
	public PlaneMesh iconItem;
	public TextMesh fullGameOnlyItem;
	public Material lockedUpMaterial;
	public Material lockedDnMaterial;
	public Material availableUpMaterial;
	public Material availableDnMaterial;
	public Material completedUpMaterial;
	public Material completedDnMaterial;
	public AudioClip downSound;
	public AudioClip upSound;
	public bool fullGameOnly = false;
	public bool locked;
	public bool completed;
	public int levelId;
	public AudioClip errorSound;

	/// <summary>
	/// The setter refreshes the icon only when the value changes.
	/// </summary>
	public bool Locked
	{
		get
		{
			return locked;
		}
		set
		{
			if (locked != value)
			{
				locked = value;
				
				setUpState();
			}
		}
	}
	
	public bool Completed
	{
		get
		{
			return completed;
		}
		set
		{
			if (completed != value)
			{
				completed = value;
				
				setUpState();
			}
		}
	}

	private void Awake()
	{
		// For an object named Level3, the release event is "OnLevel3"; the pressed event is left
		// empty.
		setReleasedEvent(getOnUpMethod());
		setPressedEvent(string.Empty);
		
		// In the free version a full-game-only icon ends at alpha 0.5; otherwise the
		// full-game-only label object is destroyed.
		if (Globals.isFreeVersion && fullGameOnly)
		{
			if(iconItem != null)
			{
				Color color = iconItem.renderer.material.color;
				color.a = 0.75f;
				iconItem.renderer.material.color = color;
			}

			if(iconItem != null)
			{
				Color color = iconItem.renderer.material.color;
				color.a = 0.5f;
				iconItem.renderer.material.color = color;
			}
		}
		else if (fullGameOnlyItem != null)
		{
			GameObject.DestroyObject(fullGameOnlyItem);
			fullGameOnlyItem = null;
		}
	}

	public override void Start()
	{
		base.Start();
		
		setUpState();
	}
	
	public override void OnPressed()
	{
		if (fullGameOnly && Globals.isForAmazon)
		{
			if (errorSound != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
			{
				AudioSource.PlayClipAtPoint(errorSound,  gameObject.transform.position);
			}
			
			return;
		}
		
		// Locked buttons still switch to the down material and call the base handler; they only
		// skip the sound.
		if (!locked)
		{
			if (downSound != null && gameObject != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
			{
				AudioSource.PlayClipAtPoint(downSound, gameObject.transform.position);
			}
		}
		
		setDnState();
		
		base.OnPressed();
	}
	
	public override void OnReleased()
	{
		// The up material is restored before the Amazon check, so the down look does not stay
		// after release.
		setUpState();
		
		if (fullGameOnly && Globals.isForAmazon)
		{
			return;
		}
		
		if (!locked)
		{
			if (upSound != null && gameObject != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
			{
				AudioSource.PlayClipAtPoint(upSound, gameObject.transform.position, 1.0f);
			}
		}
		
		base.OnReleased();
	}

	public string getOnUpMethod()
	{
		return "On" + name;
	}
	
	private void setUpState()
	{
		if ( iconItem == null )
		{
			return;
		}
		
		// Locked, or full-game-only on Amazon, takes priority over completed, which takes priority
		// over available.
		if (locked || (fullGameOnly && Globals.isForAmazon))
		{
			iconItem.setMaterial(lockedUpMaterial);
		}
		else if (!completed)
		{
			iconItem.setMaterial(availableUpMaterial);
		}
		else
		{
			iconItem.setMaterial(completedUpMaterial);
		}
	}
	
	private void setDnState()
	{
		if ( iconItem == null )
		{
			return;
		}
		
		if (locked || (fullGameOnly && Globals.isForAmazon))
		{
			iconItem.setMaterial(lockedDnMaterial);
		}
		else if (!completed)
		{
			iconItem.setMaterial(availableDnMaterial);
		}
		else
		{
			iconItem.setMaterial(completedDnMaterial);
		}
	}
}
