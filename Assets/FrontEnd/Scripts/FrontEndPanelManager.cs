/*
 * Drives navigation between the FrontEndPanel objects found under this object. On Start and
 * OnEnable it initialises and hides every panel, clears the history and enters the start panel.
 * The navigation calls (gotoPanel, openModal, goBack) only set LeavingPanel and GoingToPanel,
 * start transitions and push or pop a bounded history. Update then completes each switch over
 * later frames: it shows the target, hides the leaving panel, and promotes the target to
 * ActivePanel once its transition finishes. Only ActivePanel gets input, as a raycast through
 * panelCameras limited to its layerMask. A modal panel leaves the panel beneath it drawn and lets
 * gotoPanel return only to that panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Front end panel manager.
/// This class handles panel navigation.
/// </summary>
public class FrontEndPanelManager : MonoBehaviour
{
	/// <summary>
	/// Filled by getPanels from the child hierarchy; reset walks it, so it must be populated before
	/// Start or OnEnable runs.
	/// </summary>
	[HideInInspector]
	public FrontEndPanel[] Panels;

	/// <summary>
	/// Null during every transition; Update sets it once GoingToPanel's transition finishes, and
	/// only then does input reach a panel.
	/// </summary>
	[HideInInspector]
	public FrontEndPanel ActivePanel;
	[HideInInspector]
	public FrontEndPanel LeavingPanel;
	/// <summary>
	/// Target of the latest navigation call; Update logs an error and does nothing else on any
	/// frame where it is null.
	/// </summary>
	[HideInInspector]
	public FrontEndPanel GoingToPanel;
	/// <summary>
	/// Index into Panels that reset enters; setStartPanel sets it by name.
	/// </summary>
	[HideInInspector]
	public int m_StartPanelIndex;

	public TextMesh debug;

	public AudioClip panelChangeSound;

	public Camera[] panelCameras;
 
	/// <summary>
	/// Static, so it is shared by every manager; when false no raycast is made, but itemUpdate
	/// still runs with no hit object.
	/// </summary>
	public static bool EnableInput{ set { m_bEnableInput = value; } }
	private static bool m_bEnableInput = true;

	int m_CurrentIndex = 0;
	/// <summary>
	/// History stack where m_CurrentIndex is the number of entries in use; makeRoomInHistory drops
	/// the oldest entry when all 100 are filled.
	/// </summary>
	FrontEndPanel[] m_History = new FrontEndPanel[100];
	/// <summary>
	/// Non-null while a modal is open; openModal sets it and gotoPanel and goBack clear it.
	/// </summary>
	FrontEndPanel modalPanel = null;

	// Use this for initialization.
	void Start()
	{
		reset();
	}

	/// <summary>
	/// Unity calls OnEnable before Start, so reset runs twice on the first enable, and every
	/// re-enable returns to the start panel.
	/// </summary>
	void OnEnable()
	{
		reset();
	}

	private void reset()
	{
		foreach (FrontEndPanel panel in Panels)
		{	
			if (panel != null)
			{
				
				panel.InitPanel(this);
				
				// must always call set trans BEFORE hide, other wise the anims don't get played properly
				panel.setTransition(FrontEndPanel.TransitionAnimType.LeaveForwards, 1.0f);
				
				panel.hidePanel();
			}
		}
		
		// Cleared before gotoPanel so the start panel is neither pushed into history as a leaving
		// panel nor treated as already active.
		ActivePanel = null;
		LeavingPanel = null;
		GoingToPanel = null;
		
		resetHistory();
		gotoPanel(m_StartPanelIndex);
	}

	// Update is called once per frame.
	void Update()
	{
		if (GoingToPanel == null)
		{
			Debug.LogError("there is no going to panel!!!");
			return;
		}
		
		// OnEnterPanel is sent only on the frame the still-hidden target is shown, after its
		// transition reports finished.
		if ( GoingToPanel.isTransitionFinished() && GoingToPanel.getHidden() )
		{
			GoingToPanel.showPanel();
			
			GoingToPanel.SendMessage("OnEnterPanel", SendMessageOptions.DontRequireReceiver);
		}
		
		// The leaving panel is hidden only after the target is visible and its own outro is done,
		// and never while a modal is open, so the panel under a modal stays drawn.
		if ( !GoingToPanel.getHidden() && LeavingPanel != null && 
		    LeavingPanel.isTransitionFinished() && !LeavingPanel.getHidden() && !isModalOpen())
		{
			LeavingPanel.SendMessage("OnOutroComplete", SendMessageOptions.DontRequireReceiver);
			
			LeavingPanel.hidePanel();
		}

		if ( GoingToPanel.isTransitionFinished() )
		{
			// Navigation calls reset ActivePanel to null, so OnIntroComplete fires once per
			// navigation.
			if ( ActivePanel != GoingToPanel )
			{
				GoingToPanel.SendMessage("OnIntroComplete", SendMessageOptions.DontRequireReceiver);
				ActivePanel = GoingToPanel;
			}

			bool hit = true;
			GameObject hitObject = null;
			// Default ray from the origin pointing up; itemUpdate receives it whenever no camera
			// cast replaces it.
			Ray ray = new Ray(Vector3.zero, Vector3.up);
			if (m_bEnableInput)
			{
				if( Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || hit == false || (Input.GetMouseButton(0) && (hit == true)) )
				{
					{
						// The first active camera whose ray hits a collider on the active panel's
						// layers within 1000 units wins, and later cameras are not tried.
						foreach (Camera checkCamera in panelCameras)
						{
							Vector3 position = Input.mousePosition;
							if (checkCamera != null && checkCamera.gameObject.active )
							{
								ray = checkCamera.ScreenPointToRay(position);
								RaycastHit info;
								int layerMask = 0;
								if(ActivePanel != null)
								{
									layerMask = ActivePanel.layerMask;
								}
								if (ActivePanel != null && Physics.Raycast(ray, out info, 1000.0f, layerMask))
								{
									hitObject = info.collider.gameObject;
								}
							}
							
							if (hitObject != null)
							{
								break;
							}
						}
					}
				}
			}
			
				// Runs every frame after the transition, with hitObject null when nothing was hit
				// or input is disabled.
				if (ActivePanel != null)
				{
					ActivePanel.itemUpdate(ray, hitObject);
				}
			
			if (debug != null && ActivePanel != null)
			{
				debug.text = "panel = " + ActivePanel.name;
				if(hitObject != null)
				{
					debug.text += "\nhit = " + hitObject.name;
				}else{
					debug.text += "\nhit = none";
				}
			}
		}
	}

	public bool isModalOpen()
	{
		return (modalPanel != null) ? true : false;
	}

	/// <summary>
	/// The first non-null panel matching the name, ignoring case, wins. If none matches, the index
	/// stays unchanged, and the new value only takes effect on the next reset.
	/// </summary>
	public void setStartPanel(string panelName)
	{
		int i = 0;
		foreach (FrontEndPanel panel in Panels)
		{
			if ( (panel != null) && panel.name.Equals(panelName, System.StringComparison.InvariantCultureIgnoreCase) )
			{
				m_StartPanelIndex = i;
				break;
			}
			i++;
		}
	}

	public bool gotoPanel(int index)
	{
		return gotoPanel(Panels[index]);
	}

	public FrontEndPanel getPanel(string panelName)
	{
		foreach (FrontEndPanel panel in Panels)
		{
			if ( (panel != null) && panel.name.Equals(panelName, System.StringComparison.InvariantCultureIgnoreCase) )
			{
				return panel;
			}
		}
		
		return null;
	}

	public bool gotoPanel(string panelName)
	{
		FrontEndPanel panel = getPanel(panelName);
		if (panel != null)
		{
			return gotoPanel(panel);
		}
		
		return false;
	}

	/// <summary>
	/// Returns false only when a modal is open and the target is not the panel below it. Otherwise
	/// it returns true, including when the target is already active.
	/// </summary>
	public bool gotoPanel(FrontEndPanel panel)
	{
		if (panel == ActivePanel)
		{
			// already there
			return true;
		}
		
		// While a modal is open, the only allowed destination is the top history entry, which is
		// the panel that was current when the modal opened.
		if ( (modalPanel != null) && (panel != m_History[(m_CurrentIndex - 1)]) )
		{
			return false;
		}
		
		// The previous target is pushed rather than ActivePanel, so navigating mid-transition
		// still records the panel being entered.
		LeavingPanel = GoingToPanel;
		if (LeavingPanel != null)
		{	
			LeavingPanel.runTransition(FrontEndPanel.TransitionAnimType.LeaveForwards);
			LeavingPanel.SendMessage("OnExitPanel", SendMessageOptions.DontRequireReceiver);
			
			makeRoomInHistory();
			m_History[m_CurrentIndex] = LeavingPanel;
			m_CurrentIndex++;
		}
		
		GoingToPanel = panel;
		
		// When leaving a modal, the panel beneath it gets no enter transition, because openModal
		// never hid it.
		if (GoingToPanel != null && modalPanel == null)
		{
			GoingToPanel.runTransition(FrontEndPanel.TransitionAnimType.EnterForwards);
		}
		
		ActivePanel = null;

		modalPanel = null;

		// The sound plays only when a panel is left, so the first entry from reset is silent.
		if (panelChangeSound != null && LeavingPanel != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
		{	
			AudioSource.PlayClipAtPoint(panelChangeSound, panelCameras[0].transform.position);
		}

		return true;
	}

	public bool openModal(string panelName)
	{
		FrontEndPanel panel = getPanel(panelName);
		if (panel != null)
		{
			return openModal(panel);
		}
		
		return false;
	}

	/// <summary>
	/// Unlike gotoPanel, this gives the current panel no leave transition and does not hide it. The
	/// modal is shown at once on top, and the current panel is still pushed so gotoPanel can return
	/// to it.
	/// </summary>
	public bool openModal(FrontEndPanel panel)
	{
		if (panel == ActivePanel)
		{
			// already there
			return true;
		}
		
		LeavingPanel = GoingToPanel;
		if (LeavingPanel != null)
		{	
			LeavingPanel.SendMessage("OnExitPanel", SendMessageOptions.DontRequireReceiver);
			
			makeRoomInHistory();
			m_History[m_CurrentIndex] = LeavingPanel;
			m_CurrentIndex++;
		}
		
		GoingToPanel = panel;
		
		if (GoingToPanel != null)
		{
			GoingToPanel.showPanel();
			GoingToPanel.runTransition(FrontEndPanel.TransitionAnimType.EnterForwards);
		}
		
		ActivePanel = null;
		
		modalPanel = panel;

		if (panelChangeSound != null && LeavingPanel != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
		{	
			AudioSource.PlayClipAtPoint(panelChangeSound, panelCameras[0].transform.position);
		}

		return true;
	}

	/// <summary>
	/// Goes to GoingToPanel's defaultBack panel if one is named, else to the history top. Example:
	/// with history [A,B] (index 2) and current C without defaultBack, it goes to B and the index
	/// becomes 1. If defaultBack is used, it still pops one entry when any exist.
	/// </summary>
	public void goBack()
	{
		FrontEndPanel panel = null;
		
		if (GoingToPanel != null && GoingToPanel.defaultBack != null && GoingToPanel.defaultBack != string.Empty)
		{
			panel = getPanel(GoingToPanel.defaultBack);
		}
		else if (m_CurrentIndex > 0)
		{
			panel = m_History[(m_CurrentIndex - 1)];
		}
		
		if (panel != null)
		{
			if (m_CurrentIndex > 0)
			{
				m_CurrentIndex--;
			}
			
			LeavingPanel = GoingToPanel;
			if (LeavingPanel != null)
			{
				LeavingPanel.runTransition(FrontEndPanel.TransitionAnimType.LeaveBackwards);
				
				LeavingPanel.SendMessage("OnExitPanel", SendMessageOptions.DontRequireReceiver);
			}
			
			GoingToPanel = panel;
			
			if (GoingToPanel != null && modalPanel == null)
			{
				GoingToPanel.runTransition(FrontEndPanel.TransitionAnimType.EnterBackwards);
			}
			
			ActivePanel = null;

			modalPanel = null;
			
			if (panelChangeSound != null && LeavingPanel != null && GlobalSettings.Volume != GlobalSettings.VolumeSetting.Off)
			{	
				AudioSource.PlayClipAtPoint(panelChangeSound, panelCameras[0].transform.position);
			}
		}
	}

	//Menu Item functions
	private void OnBack(FrontEndItem item)
	{
		item.goBack();
	}

	/// <summary>
	/// True when history has entries or the active panel names a defaultBack.
	/// </summary>
	public bool hasHistory()
	{
		if (m_CurrentIndex > 0 || (ActivePanel != null && ActivePanel.defaultBack != null && ActivePanel.defaultBack != string.Empty) )
		{
			return true;
		}
		
		return false;
	}

	public void resetHistory()
	{
		m_CurrentIndex = 0;
	}

	// A full history forgets its oldest panel
	void makeRoomInHistory()
	{
		// Example: at 100 entries, all entries shift down one, the oldest is lost and the index
		// becomes 99, ready for the next write.
		if (m_CurrentIndex == m_History.Length)
		{
			System.Array.Copy(m_History, 1, m_History, 0, m_History.Length - 1);
			m_CurrentIndex--;
		}
	}

	public void getPanels()
	{
		List<FrontEndPanel> panelList = new List<FrontEndPanel>();
		getPanels(gameObject, panelList);
		Panels = panelList.ToArray();
	}

	/// <summary>
	/// Depth-first in child order, and stops at any nested FrontEndPanelManager so that manager's
	/// panels are not collected. The root object itself is never checked for a FrontEndPanel.
	/// </summary>
	public void getPanels(GameObject go, List<FrontEndPanel> panels)
	{
		FrontEndPanelManager panel = go.GetComponent<FrontEndPanelManager>();
		if ( (panel != null) && (go != gameObject) )
		{
			return;
		}
		
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			
			FrontEndPanel childPanel = null;
			if ( (childPanel = child.GetComponent<FrontEndPanel>()) != null )
			{
				panels.Add(childPanel);
			}
			
			getPanels(child, panels);
		}
	}

	/// <summary>
	/// Names come out in Panels order, so a name's position matches the index gotoPanel(int) takes.
	/// </summary>
	public string[] getPanelNames()
	{
		List<string> names = new List<string>();
		foreach (FrontEndPanel panel in Panels)
		{
			names.Add(panel.name);
		}
		
		return names.ToArray();
	}
}
