using UnityEngine;

/// <summary>
/// The gadget palette. Special matches add charges to its three gadgets; the player drags a
/// gadget with charges onto the pot above a column, and the next fish that column spawns is
/// that gadget. Unused charges pay a bonus at the end of a full day.
/// </summary>
public class ItemPaletteScript : MonoBehaviour
{
	// power net, aqua grab, electro zapper
	public ItemScript[] items;

	// the pot above each column
	public LobsterPot[] slots;

	// the camera the palette is seen through (the main camera when not set)
	public Camera m_Camera;

	// seconds with charges held and no gadget used before the "don't forget your gadgets" tutorial
	public float m_fUnusedGadgetsTime = 20.0f;

	private GameScript m_GameScript;
	private ItemScript m_DraggedItem;
	private Vector3 m_DragStartPos;
	private float m_fTimeSinceGadgetUsed;
	private float m_fHUDFade = 1.0f;

	//---------------------------
	// a new day: no charges and empty pots
	public void setAvailable(Level level, GameScript game)
	{
		m_GameScript = game;
		m_DraggedItem = null;
		m_fTimeSinceGadgetUsed = 0.0f;

		foreach (ItemScript item in items)
		{
			// Counts are cleared before CheckForUnusedGadgets so the palette shows zeros straight
			// away.
			item.count = 0;
		}
		foreach (LobsterPot pot in slots)
		{
			pot.clearItem();
		}
		CheckForUnusedGadgets();
	}

	public void addItem(GemType type, Vector3 worldPos)
	{
		ItemScript item = getItem(type);
		// A type with no gadget in the palette adds no charge.
		if (item != null)
		{
			item.count++;
		}
	}

	public void GadgetUsed()
	{
		m_fTimeSinceGadgetUsed = 0.0f;
	}

	public GameObject GetTutorialContextObj(GemType type)
	{
		ItemScript item = getItem(type);
		// Falls back to the palette itself when no gadget has this type.
		return (item != null) ? item.gameObject : gameObject;
	}

	private ItemScript getItem(GemType type)
	{
		foreach (ItemScript item in items)
		{
			if (item.gemType == type)
			{
				return item;
			}
		}
		return null;
	}

	//---------------------------
	// every frame of the day: show the charges, dim the gadgets without any, and remind a
	// first-location player who holds charges but hasn't used a gadget for a while
	public void CheckForUnusedGadgets()
	{
		bool bHoldingCharges = false;
		foreach (ItemScript item in items)
		{
			if (item.m_CountText != null)
			{
				item.m_CountText.text = item.count.ToString();
			}
			// Gadgets without charges are drawn at half of the current HUD fade.
			setAlpha(item, (item.count > 0) ? m_fHUDFade : m_fHUDFade * 0.5f);
			bHoldingCharges |= (item.count > 0);
		}

		m_fTimeSinceGadgetUsed += Time.deltaTime;
		// Both the gadget idle time and the time since any tutorial must pass the limit, so the
		// reminder never follows right after another tutorial. Resetting the timer spaces repeats
		// at least that far apart.
		if (bHoldingCharges && m_GameScript != null && Settings.Location == Settings.Locations.MiamiKeys &&
			m_fTimeSinceGadgetUsed > m_fUnusedGadgetsTime &&
			m_GameScript.GetTimeSinceTutorialShown() > m_fUnusedGadgetsTime)
		{
			m_fTimeSinceGadgetUsed = 0.0f;
			m_GameScript.Tutorial(TutorialHud.eTutorialID.Tut00b_DontForgetGadgets, gameObject);
		}
	}

	public void SetHUDFade(float alpha)
	{
		m_fHUDFade = alpha;
		foreach (ItemScript item in items)
		{
			setAlpha(item, (item.count > 0) ? alpha : alpha * 0.5f);
		}
	}

	private void setAlpha(ItemScript item, float alpha)
	{
		if (item.renderer != null)
		{
			Color colour = item.renderer.material.color;
			colour.a = alpha;
			item.renderer.material.color = colour;
		}
	}

	public void Tut01StartGadgetWiggling()
	{
		foreach (ItemScript item in items)
		{
			if (item.count > 0 && item.animation != null)
			{
				item.animation.Play("WidgetItemWiggle");
			}
		}
	}

	public void Tut01StopGadgetsWiggling()
	{
		foreach (ItemScript item in items)
		{
			if (item.animation != null)
			{
				item.animation.Stop();
			}
		}
	}

	//---------------------------
	// dragging a gadget from the palette to a pot
	void Update()
	{
		// While paused, input is ignored. A drag in progress continues after unpausing.
		if (m_GameScript == null || Globals.GamePaused)
		{
			return;
		}

		Camera cam = (m_Camera != null) ? m_Camera : Camera.main;

		if (Input.GetMouseButtonDown(0) && isDraggingAllowed())
		{
			RaycastHit hit;
			// Only colliders on the palette's own layer can start a drag.
			if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 1000.0f, 1 << gameObject.layer))
			{
				ItemScript item = hit.collider.GetComponent<ItemScript>();
				if (item != null && item.count > 0)
				{
					m_DraggedItem = item;
					m_DragStartPos = item.transform.position;
					SoundUtil.PlaySFX(m_GameScript.m_Sounds.m_PowerGadgetPickup);
				}
			}
		}

		if (m_DraggedItem == null)
		{
			return;
		}

		Vector3 pointer = Input.mousePosition;
		// This keeps the gadget at the depth it started from while it follows the pointer.
		pointer.z = m_DragStartPos.z - cam.transform.position.z;
		m_DraggedItem.transform.position = cam.ScreenToWorldPoint(pointer);

		if (Input.GetMouseButtonUp(0))
		{
			// The gadget always snaps back to the palette. The pot keeps a reference, and the cost
			// is one charge.
			m_DraggedItem.transform.position = m_DragStartPos;

			LobsterPot pot = getPotUnderPointer();
			// A drop on a full pot, or off the board, costs no charge.
			if (pot != null && pot.isEmpty())
			{
				pot.item = m_DraggedItem;
				m_DraggedItem.count--;
				m_fTimeSinceGadgetUsed = 0.0f;
				SoundUtil.PlaySFX(m_GameScript.m_Sounds.m_PowerGadgetDrop);
				m_GameScript.TutorialAction(TutorialHud.eActionToClose.GadgetPlacedInPot);
			}
			m_DraggedItem = null;
		}
	}

	private bool isDraggingAllowed()
	{
		TutorialHud tutorial = m_GameScript.hudScript.m_Tutorial;
		return (tutorial == null) || tutorial.IsGadgetDraggingAllowed();
	}

	// the pot under the pointer, or the pot of the column under it
	private LobsterPot getPotUnderPointer()
	{
		RaycastHit hit;
		// This ray hits all layers and goes through the main camera, whatever m_Camera is set to.
		if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000.0f, ~0))
		{
			return null;
		}

		LobsterPot pot = hit.collider.GetComponent<LobsterPot>();
		CellScript cell = hit.collider.GetComponent<CellScript>();
		if (pot == null && cell != null)
		{
			// The cell's x picks the pot, so slots needs one pot for each column.
			pot = slots[cell.x];
		}
		return pot;
	}
}
