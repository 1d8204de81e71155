/*
 * Base node of a UI hit-testing tree. The owning panel calls itemUpdate each frame with the object
 * under the pointer. Each item first recurses into its direct child items, then uses mouse state
 * to pick the active item and fire OnPressed, OnDrag, OnEnter, OnExit or OnReleased. Each of these
 * calls handleEvent, which sends the handler's function name by SendMessage, but only while the
 * item's panel is active. Start must run first to fill m_Panel and m_Children.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]  
public class FrontEndItem : MonoBehaviour {
	
	/// <summary>
	/// When set, event messages go to this object instead of up this item's hierarchy.
	/// </summary>
	private GameObject m_receiver;
	
	// Event Handlers
	public FrontEndEventHandler onPressedEvent = null;
	public FrontEndEventHandler onReleasedEvent = null;
	public FrontEndEventHandler onDragEvent = null;
	public FrontEndEventHandler onEnterEvent = null;
	public FrontEndEventHandler onExitEvent = null;
	public FrontEndEventHandler onOverEvent = null;
	
	[HideInInspector]
	public FrontEndPanel m_Panel = null;
	
	[HideInInspector]
	public FrontEndItem[] m_Children;

	/// <summary>
	/// Tracks whether the pointer counts as inside, so OnEnter and OnExit fire once per crossing.
	/// </summary>
	private bool m_bEntered = false;
	
	public bool Pressed { // Did the mouse button go down?
		get; set;
	}
	
	public bool Released { // Did the mouse button go up?
		get; set;
	}
	
	public GameObject Receiver
	{
		get	{ return m_receiver; }
		set	{ m_receiver = value; }
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		// Get my Parent Panel (if I'm not a FrontEndPanel)
		if (!(this is FrontEndPanel))
		{
			// Nearest ancestor panel. Panels point m_Panel at themselves in InitPanel.
			m_Panel = this.getParentPanel();
		}
		
		// Cache Children for faster updates
		m_Children = this.GetComponentsInChildren<FrontEndItem>(true);
		
		// Allow subclasses to override
		itemStart();
	}
	
	// The nearest item above me: the one that updates me
	FrontEndItem getParentItem() {
		// Starts from the parent, so a panel ancestor, being a FrontEndItem too, also counts.
		for (Transform parent = this.transform.parent; parent != null; parent = parent.parent) {
			 Component p = parent.GetComponent(typeof(FrontEndItem));
			
			if (p != null) {
				return (FrontEndItem)p;
			}
		}
		
		return null;
	}
	
	public FrontEndPanel getParentPanel() {
		for (Transform parent = this.transform.parent; parent != null; parent = parent.parent) {
			 Component p = parent.GetComponent(typeof(FrontEndPanel));
			
			if (p != null) {
				return (FrontEndPanel)p;
			}
		}
		
		return null;
	}

	public virtual void itemStart()
	{
		// intentionally empty
	}
		
	public virtual void itemEnterPanel()
	{
		// intentionally empty
	}
	
	/// <summary>
	/// True when `item` is any ancestor of this item, not only a grandparent. This lets a child
	/// take over a press or hover held by a containing item.
	/// </summary>
	bool IsGrandParent(FrontEndItem item)
	{
		for (Transform t = transform.parent; t != null; t = t.transform.parent)
		{
			if (t.gameObject == item.gameObject)
			{
				return true;
			}
		}

        return false;
	}
	
	/// <summary>
	/// The active item is threaded through the whole traversal and returned. Children update before
	/// their parent, so in panel &gt; list &gt; button, a hover over the button lets the button
	/// claim it even while the list holds it.
	/// </summary>
	public virtual FrontEndItem itemUpdate(Ray ray, FrontEndItem activeItem, GameObject hitObject)
	{
		bool bMouseDown = true;

		Pressed = false;
		Released = false;
		
		// Update children
		if (bMouseDown)
		{
			foreach (Component c in m_Children) {
			// m_Children holds every descendant and this item itself. Keeping only items whose
			// nearest item ancestor is this one means each item updates once, through its own
			// parent.
			if (c is FrontEndItem && c != this && ((FrontEndItem)c).getParentItem() == this)
			{
				FrontEndItem fei = (FrontEndItem)c;
				activeItem = fei.itemUpdate(ray, activeItem, hitObject);
			}
		}
		}
		
		// Am I being hit?
		bool hit = hitObject == this.gameObject ? true : false;
		
		// Check for input/and hold state and respond
		if (Input.GetMouseButtonDown(0))
		{
			// A press is claimed only when nothing is active, this item is already active, or the
			// active item encloses it.
			if (activeItem == null || activeItem == this || IsGrandParent(activeItem))
			{
				if (hit)
				{
					activeItem = this;
					m_bEntered = true;
					this.OnPressed();
				}
			}
		}
		else if (activeItem != null && Input.GetMouseButton(0))
		{
			// Still holding button
			if (activeItem == this)
			{
				OnDrag();
			}
			
			// While the button is held, enter and exit still follow the pointer, but the active
			// item keeps its claim after the pointer leaves.
			if (!hit && m_bEntered)
			{
				OnExit();
				m_bEntered = false;
			}
			else if (hit && !m_bEntered)
			{
				OnEnter();
				m_bEntered = true;
			}
		}
		else if(activeItem != null && Input.GetMouseButtonUp(0))
		{
			// Button released
			if (this == activeItem && m_bEntered)
			{
				// Release fires only on the item that took the press, and only if the pointer is
				// inside it at release.
				OnReleased();
			}
		}
		else if(hit)
		{
			// Just passing over un-pressed item
			if (activeItem == null || IsGrandParent(activeItem))
			{
				activeItem = this;
			}
			
			if (!m_bEntered)
			{
				OnEnter();
				m_bEntered = true;
			}
		}
		else if(m_bEntered)
		{
			// With no button held, leaving the item fires OnExit and gives up its claim.
			OnExit();
			m_bEntered = false;
			
			if (activeItem == this)
			{
				activeItem = null;
			}
		}
		else if (activeItem == this)
		{
			// We're being dragged, but moved away from
			activeItem = null;
		}
				
		return activeItem;
	}

	// Utils
	private bool isOnActivePanel()
	{		
		// An item that is neither a panel nor under one counts as active.
		if (m_Panel != null)
		{
			return m_Panel.isActivePanel();
		}
		else if (this is FrontEndPanel)
		{
			FrontEndPanel fep = (FrontEndPanel)this;
			return fep.isActivePanel();
		}
		
		return true;
	}

	public void setPressedEvent(string method) {
		if (onPressedEvent == null) {				
			onPressedEvent = ScriptableObject.CreateInstance<FrontEndEventHandler>();				
		}			
		
		setEventHandler(onPressedEvent, method);
	}

	public void setReleasedEvent(string method) {
		if (onReleasedEvent == null) {				
			onReleasedEvent = ScriptableObject.CreateInstance<FrontEndEventHandler>();				
		}			
		
		setEventHandler(onReleasedEvent, method);
	}
	
	public void setEventHandler(FrontEndEventHandler handler, string method) {
		handler.Function = method;
	}

	public virtual void handleEvent(FrontEndEventHandler handler)
	{
		if (handler != null && isOnActivePanel())
		{			
			// A null or empty name sends nothing. DontRequireReceiver keeps a missing method
			// silent.
			if (handler.Function != null && handler.Function != string.Empty)
			{	
				if (Receiver != null)
				{
					Receiver.SendMessage(handler.Function, this,
						SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					// Reaches this GameObject and then its ancestors.
					SendMessageUpwards(handler.Function, this,
						SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	public virtual void OnEnter()
	{
		handleEvent(onEnterEvent);
	}
	
	public virtual void OnOver()
	{
		handleEvent(onOverEvent);
	}
	
	public virtual void OnExit()
	{
		handleEvent(onExitEvent);
	}
	
	public virtual void OnPressed()
	{
		// Pressed and Released are cleared at the start of each itemUpdate, so they stay true only
		// until the next update.
		Pressed = true;
		handleEvent(onPressedEvent);
	}
	
	public virtual void OnReleased()
	{
		Released = true;
		handleEvent(onReleasedEvent);
	}
	
	public virtual void OnDrag()
	{
		handleEvent(onDragEvent);
	}
	
	public virtual bool openModal(string panelName)
	{
		if (isOnActivePanel())
		{
			// openModal, gotoPanel and goBack all delegate to the owning panel's manager, and do
			// nothing (or return false) while that panel is inactive.
			return m_Panel.panelManager.openModal(panelName);
		}
		
		return false;
	}
	
	public virtual bool gotoPanel(string panelName)
	{
		if (isOnActivePanel())
		{
			return m_Panel.panelManager.gotoPanel(panelName);
		}

		return false;
	}
	
	public virtual void goBack()
	{
		if (isOnActivePanel())
		{
			m_Panel.panelManager.goBack();
		}
	}
}
