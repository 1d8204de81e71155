/*
 * Root item of a screen, set up by a panel manager through InitPanel. InitPanel registers
 * transition clips, caches mesh renderers, builds a layer mask from the panel's own layer and its
 * items' layers, and points the panel at itself. The manager feeds input through itemUpdate(ray,
 * hit), which keeps the active item between frames. hidePanel and showPanel switch activation and
 * turn renderers off; the next Update turns them back on. updateAlpha pushes `color` into each
 * material's "_Override" property.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class FrontEndPanel : FrontEndItem
{
	FrontEndItem m_activeItem;
	
	// Animation clips
	#region Clips
	public enum TransitionAnimType
	{
		EnterForwards,
		LeaveForwards,
		EnterBackwards,
		LeaveBackwards
	}
	
	public AnimationClip enterForwards;
	public AnimationClip leaveForwards;
	public AnimationClip enterBackwards;
	public AnimationClip leaveBackwards;
	
	AnimationClip[] clips;
	
	string[] clipName;
	#endregion Clips
	
	public string defaultBack;
	
	public bool overideAdPlacement;
	public bool adAtTop;
	
	[HideInInspector]
	public FrontEndPanelManager panelManager;
	
	Material[] materials;
	
	MeshRenderer[] renderers;	
	
	bool bRenderersEnabled = false;
	
	bool bHidden = false;
	
	public int layerMask;

	public bool m_DoNotActivateOrDeactivate = false;
	
	public Color color = Color.white;
	Color currentColor = new Color(0,0,0,0);

	public override void Start ()
	{
		base.Start();
	}
	
	public void InitPanel(FrontEndPanelManager mgr)
	{
		// Example: a panel on layer 5 with an item on layer 8 gives 32 | 256 = 288. The `& 31`
		// keeps each shift within 0..31.
		layerMask = (1 << gameObject.layer);
		
		addAnimations();
		
		getRenderers();
		
		panelManager = mgr;
		
		// Reads m_Children, which Start fills, so Start must have run before InitPanel.
		foreach (FrontEndItem fe in m_Children)
		{ 
			layerMask |= (1 << (fe.gameObject.layer & 31));
		}
		
		// Lets the panel's own isOnActivePanel and navigation calls reach its manager.
		m_Panel = this;
	}

	void addAnimations()
	{
		// Initialize clips from inspector;
		clips = new AnimationClip[4];
		
		// Array order matches TransitionAnimType, so runTransition can index by the enum's value.
		clips[0] = enterForwards;
		clips[1] = leaveForwards;
		clips[2] = enterBackwards;
		clips[3] = leaveBackwards;
		
		clipName = new string[4];
		
		clipName[0] = "enterF";
		clipName[1] = "leaveF";
		clipName[2] = "enterB";
		clipName[3] = "leaveB";
		
		// Add clips to animation
		if (gameObject.animation != null)
		{
			for (int i = 0; i < 4; i++)
			{
				if (clips[i] != null) {
					gameObject.animation.AddClip(clips[i], clipName[i]);
				}
			}
		}
	}
	
	public void getRenderers()
	{		
		// Get Renderers (for visibility culling)
		renderers = gameObject.GetComponentsInChildren<MeshRenderer>(true);
		
		materials = new Material[renderers.Length];
		
		for (int i = 0; i < renderers.Length; i++)
		{
			// Only renderers whose material has "_Override" get a material stored. Other slots
			// stay null.
			if (renderers[i].material.HasProperty("_Override"))
			{
				renderers[i].material.SetColor("_Override", currentColor);
				
				materials[i] = renderers[i].material;
			}
		}
	}
	
	void Update ()
	{
		updateAlpha();

		// Renderers switched off by hidePanel or showPanel come back here. The flag stops this
		// from repeating every frame.
		if (renderers != null && bRenderersEnabled == false) {
			foreach (MeshRenderer m in renderers) {
				if (m.enabled == false) {
					m.enabled = true;
				}
			}
			
			bRenderersEnabled = true;
		}
	}
	
	public void hidePanel()
	{
		bHidden = true;
		
		hideRenderers();
		
		if (m_DoNotActivateOrDeactivate == false)
		{
			// With m_DoNotActivateOrDeactivate set, the object stays active and only its renderers
			// are hidden.
			gameObject.SetActiveRecursively(false);
		}
		
		bRenderersEnabled = false;
	}
	
	public void showPanel()
	{
		bHidden = false;
		
		if (m_DoNotActivateOrDeactivate == false)
		{
			gameObject.SetActiveRecursively(true);
		}
		
		hideRenderers();
		
		bRenderersEnabled = false;
				
		int i, MAX = m_Children.Length;
		
		// Lets each item reset on entry; buttons, for example, restore their original scale.
		for(i = 0; i < MAX; i++) {
			m_Children[i].itemEnterPanel();
		}
	}
	
	void hideRenderers()
	{
		if (renderers != null) {
			foreach (MeshRenderer m in renderers) {
				m.enabled = false;
			}		
		}
	}
	
	public bool getHidden()
	{
		return bHidden;
	}
	
	void OnEnable()
	{
		updateAlpha();
	}
	
	void updateAlpha()
	{
		if (renderers != null)
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i].material.HasProperty("_Override"))
				{
					Material m = renderers[i].material;
					// Reapplied every Update, so changes to `color` show on the next frame.
					m.SetColor("_Override", color);
					renderers[i].material = m;
				}
			}
			
			currentColor = color;
		}
	}
	
	public void itemUpdate(Ray ray, GameObject hitObject) {
		// m_activeItem persists across frames, so a press and its drag or release stay with one
		// item.
		m_activeItem = itemUpdate(ray, m_activeItem, hitObject);
	}
	
	public bool isCurrentPanel()
	{
		// Compares against the manager's GoingToPanel. isActivePanel, which gates event dispatch,
		// compares against ActivePanel.
		return panelManager != null && this == panelManager.GoingToPanel;
	}
	
	public bool isActivePanel()
	{
		return panelManager != null && this == panelManager.ActivePanel;
	}
	
	// Animations
	public void runTransition(TransitionAnimType transition)
	{
		int index = (int)transition;
		
		// An enum value without an assigned clip plays nothing.
		if (clips != null && clips.Length > index && clips[index] != null)
		{
			gameObject.animation.Play(clipName[index]);
		}
	}
	
	public void setTransition(TransitionAnimType transition, float fValue)
	{
		int index = (int)transition;
		
		if (clips != null && clips.Length > index && clips[index] != null)
		{
			gameObject.animation.Play(clipName[index]);
		}
	}
	
	public bool isTransitionFinished()
	{
		// Counts as finished when there is no Animation component or nothing is playing.
		if (gameObject.animation != null && gameObject.animation.isPlaying)
		{
			return false;
		}
		
		return true;
	}
}
