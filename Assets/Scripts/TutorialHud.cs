using System.Collections.Generic;
using UnityEngine;

public class TutorialHud : MonoBehaviour
{
	public enum eTutorialID
	{
        Tut00_StartOfFirstGame,
        Tut01_GadgetEarned,
        Tut02_GadgetLaunched,
        Tut03_MultipleMines,
        Tut04_RecastIntro,
        Tut03a_RecastEarned,
        Tut05_TrappedFish,
        Tut06_FrozenFish,
        Tut00a_BubblesHintAtAMatch,
        Tut00b_DontForgetGadgets,

        EndOfLevel_Great,
        EndOfLevel_MapUnlocked,

        NumTutorials
	}

	public enum eActionToClose
	{
        TapScreen,
        GadgetPlacedInPot,
        GadgetActivated,
        GadgetInPotThenRecast,
        RecastSelected,
        Delay,      // close after a delay or a tap
	}

    public enum eScreenSide
    {
        Left,
        Right
    }

	[System.Serializable]
	public class TutorialInfo
	{
		public eTutorialID m_TutorialID;
        public eScreenSide m_ScreenSide;
		public string m_Text;
		public eActionToClose m_ActionToClose1;
        public string m_Text2;
		public eActionToClose m_ActionToClose2;
        public string m_Text3;
		public eActionToClose m_ActionToClose3;
		public string m_TextBeforeClose;

        public int m_SpeechBubbleIndex; // 0=Top, 1=Bottom, 2=High Middle
        public Texture2D m_PenguinTexture;
        public float m_TextureScaleForLeftOfScreen; // Scale to give penguins an appropriate margin on left of screen

        public float m_CloseDelaySeconds;
	}

    /// <summary>
    /// Indexed by (int)eTutorialID, so it needs exactly one entry per id in enum order; adding an
    /// id without an entry throws IndexOutOfRangeException.
    /// </summary>
    private static bool[] m_TutorialArrowRotate = {
        true,    // Tut00
        true,    // Tut01
        false,   // Tut02
        false,   // Tut03
        true,    // Tut04
        true,    // Tut03a
        false,   // Tut05
        false,   // Tut06
        false,   // Tut00a
        false,   // Tut00b

        false,   // EndOfLevel_Great
        false    // EndOfLevel_MapUnlocked
    };


    public Transform m_PiccoloRoot;
    public GameObject[] m_PiccoloObjectsToActivate;
    public Transform m_PenguinScreenEdgePositioning;
    public GameObject m_PenguinImage;
    public TextMesh m_GrumbleNewMapText;    // Only used if penguin=Grumble and level=end, where there's a backing
    public TextMesh m_PiccoloGreatText;     // Only used if penguin=Piccolo and id=EndOfLevel_Great
    public AudioSourceHelper m_PiccoloAudio;

    public GameObject[] m_SpeechBubbles;
    public SpeechText m_SpeechText;

	public GameObject m_HelpArrow;
    public TutorialInfo[] m_TutorialInfo;

    private GameScript m_GameScript;

    private enum eState
    {
        Idle,
        AnimatingOn,
        ShowingText,
        WaitBeforeShowingFinalText,
        ShowingTextBeforeClose,
        AnimatingOff
    }
    private eState m_State;
    private eTutorialID m_TutorialID;
    private TutorialInfo m_Info;
    private List<eActionToClose> m_Actions = new List<eActionToClose>();
    private int m_ActionStep;
    private int m_ShowingTextIndex;
    private bool m_bTextAllShown;
    private bool m_bRecastOneFrameDelay;
    private bool m_bFinalTextIgnoreButton;
    private float m_fShownTime;
    private int m_SpeechBubbleIndex;
    private GemScript m_TrackGem;

    /// <summary>
    /// Relies on enum order: every id declared before EndOfLevel_Great counts as an in-game
    /// tutorial.
    /// </summary>
    private bool IsInGameTutorial(eTutorialID id)
    {
        return id < eTutorialID.EndOfLevel_Great;
    }

    private bool IsPiccoloTalking(eTutorialID id)
    {
        return id != eTutorialID.EndOfLevel_MapUnlocked;
    }
	
	public bool IsShowingTutorial()
	{
		return m_State != eState.Idle;
	}
	
	/// <summary>
	/// Only three texts exist; any other index falls back to TapScreen.
	/// </summary>
	public eActionToClose GetActionToClose()
	{
		if (m_Info != null)
		{
			if (m_ShowingTextIndex == 0)
			{
				return m_Info.m_ActionToClose1;
			}
			else if (m_ShowingTextIndex == 1)
			{
				return m_Info.m_ActionToClose2;
			}
			else if (m_ShowingTextIndex == 2)
			{
				return m_Info.m_ActionToClose3;
			}
		}
		
		return eActionToClose.TapScreen;
	}

    public bool IsGemSwappingAllowed()
    {
        return m_State == eState.Idle;
    }

    /// <summary>
    /// During a GadgetInPotThenRecast step the player may drag gadgets only until one has been
    /// placed (step 0).
    /// </summary>
    public bool IsGadgetDraggingAllowed()
    {
		eActionToClose actionToClose = GetActionToClose();
        return ((m_State == eState.Idle) ||
				(m_Info == null) ||
                actionToClose == eActionToClose.GadgetPlacedInPot ||
				(actionToClose == eActionToClose.GadgetInPotThenRecast &&
				 m_ActionStep == 0));
    }

    /// <summary>
    /// Recast is unlocked only after the gadget has been placed, so the two steps happen in order.
    /// </summary>
    public bool IsRecastButtonAllowed()
    {
		eActionToClose actionToClose = GetActionToClose();
        return ((m_State == eState.Idle) ||
				(actionToClose == eActionToClose.GadgetInPotThenRecast &&
				 m_ActionStep > 0));
    }

    /// <summary>
    /// Clearing the seen flags makes these tutorials show again whenever the first level of each
    /// location is replayed.
    /// </summary>
    public static void LevelSelectedOnMap()
    {
        if (Settings.Location == Settings.Locations.MiamiKeys &&
            Settings.Level == 0)
		{
			// Reset those tutorials that occur at the start of the first level
			// of The Bay, in case the player wants to repeat this level

            Settings.progressionData.SetHaveSeenTutorial(eTutorialID.Tut00_StartOfFirstGame, false);
            Settings.progressionData.SetHaveSeenTutorial(eTutorialID.Tut01_GadgetEarned, false);
            Settings.progressionData.SetHaveSeenTutorial(eTutorialID.Tut02_GadgetLaunched, false);
            Settings.progressionData.SetHaveSeenTutorial(eTutorialID.Tut03_MultipleMines, false);
            Settings.progressionData.SetHaveSeenTutorial(eTutorialID.Tut04_RecastIntro, false);
            Settings.progressionData.SetHaveSeenTutorial(eTutorialID.Tut03a_RecastEarned, false);
            Settings.progressionData.SetHaveSeenTutorial(eTutorialID.Tut00a_BubblesHintAtAMatch, false);
            Settings.progressionData.SetHaveSeenTutorial(eTutorialID.Tut00b_DontForgetGadgets, false);
        }
        else if (Settings.Location == Settings.Locations.YellowSea &&
             Settings.Level == 0)
        {
            // Tell player about trapped fish at first level of Yellow Sea
            Settings.progressionData.SetHaveSeenTutorial(eTutorialID.Tut05_TrappedFish, false);
        }
        else if (Settings.Location == Settings.Locations.Antarctic &&
             Settings.Level == 0)
        {
            // Tell player about frozen fish at first level of Antarctic
            Settings.progressionData.SetHaveSeenTutorial(eTutorialID.Tut06_FrozenFish, false);
        }
    }

    public bool ShowTutorialIfFirstTime(GameScript gameScript, eTutorialID tutorialID, GameObject contextObj, bool? bShowOnRight)
    {
        m_GameScript = gameScript;

        // Have we seen this tutorial already?
		if (!Settings.progressionData.GetHaveSeenTutorial(tutorialID))
		{
            ShowTutorial(tutorialID, contextObj, bShowOnRight);
			return true;
		}

        return false;
    }

    public void ShowTutorialPenguin(GameScript gameScript, eTutorialID tutorialID)
    {
        m_GameScript = gameScript;

        ShowTutorial(tutorialID, null, null);
    }

    /// <summary>
    /// Ignored while another tutorial is active; an id with no entry in m_TutorialInfo shows
    /// nothing and leaves the state Idle.
    /// </summary>
    private void ShowTutorial(eTutorialID tutorialID, GameObject contextObj, bool? bShowOnRight)
    {
		if (m_State != eState.Idle)
			return;

        m_TutorialID = tutorialID;
        m_Info = null;
        for (int TutInfoIndex = 0; TutInfoIndex < m_TutorialInfo.Length; TutInfoIndex++)
        {
            if (m_TutorialInfo[TutInfoIndex].m_TutorialID == tutorialID)
            {
                m_Info = m_TutorialInfo[TutInfoIndex];
                break;
            }
        }

        if (m_Info == null)
        {
            return;
        }

        // Switches the whole hierarchy off, then only the root and the listed objects back on, so
        // bubbles, arrow and headlines left on by a previous tutorial start hidden.
        gameObject.SetActiveRecursively(false);
        gameObject.active = true;
        int NumPiccoloObjects = m_PiccoloObjectsToActivate.Length;
        for (int PiccoloObjectIndex = 0; PiccoloObjectIndex < NumPiccoloObjects; PiccoloObjectIndex++)
            m_PiccoloObjectsToActivate[PiccoloObjectIndex].active = true;

        m_SpeechText.ResetText();

		m_ShowingTextIndex = 0;
        m_bTextAllShown = false;
		m_bRecastOneFrameDelay = true;
		m_bFinalTextIgnoreButton = true;
		m_fShownTime = 0.0f;

        // Where to show Piccolo (default is based on info)
        eScreenSide ScreenSide = m_Info.m_ScreenSide;
        if (bShowOnRight != null)
            ScreenSide  = ((bool)bShowOnRight) ? eScreenSide.Right : eScreenSide.Left;

        if (ScreenSide == eScreenSide.Left)
		{
			m_PiccoloRoot.localScale = Vector3.one;
		}
		else
		{
			// Negative x scale mirrors Piccolo and everything under the root onto the right side.
			m_PiccoloRoot.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
		}

        // Setup Penguin texture
        Texture2D Penguin = m_Info.m_PenguinTexture;
        m_PenguinImage.SetActiveRecursively(true);
        m_PenguinImage.renderer.material.mainTexture = Penguin;

        Camera HudCamera = m_GameScript.hudScript.m_HudCamera;
        
        // Calc how far offscreen the edge of the screen
        // is relative to the right side of screen, so that
        // Piccolo always shows at the same screen-relative 
        // position along the bottom.
        float fRatio = (float)Screen.width / (float)Screen.height;
        // Half the visible width in world units, e.g. a 4:3 screen with orthographicSize 256 gives
        // 341.3, so the penguin is shifted 42.7; wider screens past 384 clamp to 0.
        float fHalfWidth = fRatio * HudCamera.orthographicSize;
        float fPenguinXOffset = Mathf.Max(0.0f, 384.0f - fHalfWidth);
        // Using hard-coded value here as I want to ensure consistent positioning across land and sea
        m_PenguinScreenEdgePositioning.localPosition = new Vector3(fPenguinXOffset, 0, 0);

        // Scale hi-res penguin texture so it doesn't go off the left of the screen
        // on widescreen (eg iPhone 5/iPod touch 5th Gen./iPad mini 2)
        m_PenguinImage.transform.localScale = new Vector3(m_Info.m_TextureScaleForLeftOfScreen, 1.0f, 1.0f);

        m_SpeechBubbleIndex = m_Info.m_SpeechBubbleIndex;
        if (tutorialID == eTutorialID.Tut00a_BubblesHintAtAMatch &&
            contextObj != null)
        {
            // The context object is actually the gem that's been swapped by the player
            // It tends to be the best place to show the help message under, so use the
            // row position of the gem to determine whether to position the message at
            // the top or centre... but not really needed for the bottom, since that's
            // out of the way of the player's likely control of the deployable gadgets.
            CellScript cell = m_GameScript.GetCellForGem(contextObj.GetComponent<GemScript>());
            if (cell != null)
            {
                // Rows 0-1 and 7+ use bubble 1, rows 2-3 bubble 0, rows 4-6 bubble 2.
                if (cell.y < 2 || cell.y > 6)
                {
                    m_SpeechBubbleIndex = 1;
                }
                else if (cell.y < 4)
                {
                    m_SpeechBubbleIndex = 0;
                }
                else
                {
                    m_SpeechBubbleIndex = 2;
                }
            }
        }        

        // Position help arrow
        m_TrackGem = null;
        if (contextObj != null)
        {
            m_HelpArrow.SetActiveRecursively(true);

            Vector3 vPos = contextObj.transform.position;
            Transform transHelpArrow = m_HelpArrow.transform;
            // Rotating arrows point from the speech bubble toward the context object and stay put;
            // the others only flip left or right and follow the gem each frame.
            if (m_TutorialArrowRotate[(int)tutorialID])
            {
                transHelpArrow.localScale = Vector3.one;

                Vector3 vDir = contextObj.transform.position;
                vDir -= m_SpeechBubbles[m_SpeechBubbleIndex].transform.position;
                float fLength = vDir.magnitude;
                vDir /= fLength;

                transHelpArrow.position = new Vector3(vPos.x, vPos.y, -150);

                // Assumes arrow itself points right
                float fAngle = Vector3.Angle(Vector3.right, vDir);
                // Vector3.Angle is unsigned (0 to 180), so the sign of y gives the full -180 to
                // 180 range.
                if (vDir.y < 0.0f)
                {
                    fAngle = -fAngle;
                }
                transHelpArrow.localRotation = Quaternion.Euler(0, 0, fAngle);
            }
            else
            {
                // Assumes arrow itself points right
                transHelpArrow.localRotation = Quaternion.identity;
                // Points right for objects right of x = 0 and is mirrored otherwise.
                float fScale = (vPos.x > 0.0f) ? 1.0f : -1.0f;
                transHelpArrow.localScale = new Vector3(fScale, 1, 1);

                transHelpArrow.position = new Vector3(vPos.x, vPos.y, -150);

                m_TrackGem = contextObj.GetComponent<GemScript>();
            }
        }

        // Headline only for EndOfLevel_MapUnlocked
        if (tutorialID == eTutorialID.EndOfLevel_MapUnlocked)
        {
            // A scale of -1 mirrors the headline horizontally after fitting it to 200 units.
            TextUtil.SetTextAndScaleToFit(m_GrumbleNewMapText, "newmap", -1, 200);
        }
        else
        {
            m_GrumbleNewMapText.gameObject.SetActiveRecursively(false);
        }

        // Headline only for EndOfLevel_Great
        if (tutorialID == eTutorialID.EndOfLevel_Great)
        {
            TextUtil.SetTextAndScaleToFit(m_PiccoloGreatText, "great", 1, 210);
        }
        else
        {
            m_PiccoloGreatText.gameObject.SetActiveRecursively(false);
        }

        animation.Play("TutorialSlideOn");
        AnimationState anim = animation["TutorialSlideOn"];
        // EndOfLevel_Great slides on at 1.5 times normal speed.
        anim.speed = (m_TutorialID == eTutorialID.EndOfLevel_Great) ? 1.5f : 1.0f;  // A little faster

        // Actions reported before this point are dropped so they can't close the new tutorial.
        m_Actions.Clear();
        m_ActionStep = 0;
        m_State = eState.AnimatingOn;

        // Only play the pop up sound if the penguins will talk about something...
        if (IsInGameTutorial(tutorialID))
        {
            SoundUtil.PlaySFX(m_GameScript.m_Sounds.m_TutorialPenguinSlidesOn);
        }
    }

    private void SelectPenguinTalkingAudioClip()
    {
        // Select voice clip and setup audio...
        SoundUtil.AudioClipAndVolume acVol;
        if (IsPiccoloTalking(m_TutorialID))
        {
            // Integer Random.Range excludes the upper bound, so this is 0 or 1 and each clip has
            // an even chance.
            acVol = (Random.Range(0, 2) == 0) ? m_GameScript.m_Sounds.m_TutorialPiccoloTalks : m_GameScript.m_Sounds.m_TutorialPiccoloTalks2;
        }
        else
        {
            acVol = (Random.Range(0, 2) == 0) ? m_GameScript.m_Sounds.m_TutorialGrumbleTalks : m_GameScript.m_Sounds.m_TutorialGrumbleTalks2;
        }

        m_PiccoloAudio.clip = acVol.m_AudioClip;
        m_PiccoloAudio.TargetVolume = acVol.m_Volume;
    }

    private void PenguinSpeech(string textToShow)
    {
        // Insert new lines where specified...
        textToShow = textToShow.Replace("\\n", "\n");

        GameObject speechBubble = m_SpeechBubbles[m_SpeechBubbleIndex];
        // The reveal starts at the bubble's first child, so every bubble needs at least one child.
        Vector3 pos = speechBubble.transform.GetChild(0).position;
        if (!speechBubble.active)
        {
            speechBubble.SetActiveRecursively(true);
        }
        if (!m_SpeechText.gameObject.active)
        {
            m_SpeechText.gameObject.SetActiveRecursively(true);
        }
        m_SpeechText.ResetText();
        m_SpeechText.RevealText(textToShow, pos);
        m_PiccoloAudio.FadeIn(0.2f);

        m_bTextAllShown = false;
        m_fShownTime = 0.0f;
    }

	/// <summary>
	/// Works in two phases: a call from an active state starts the slide-off, and a call while
	/// still sliding off drops straight to Idle. Wiggling is stopped in every case.
	/// </summary>
	public void HideTutorial()
	{
        if (m_State != eState.Idle &&
            m_State != eState.AnimatingOff)
        {
            // Hide all the bits
            m_SpeechBubbles[m_SpeechBubbleIndex].SetActiveRecursively(false);
            m_SpeechText.gameObject.SetActiveRecursively(false);
            m_HelpArrow.SetActiveRecursively(false);
            m_TrackGem = null;
            animation.Play("TutorialSlideOff");
            m_State = eState.AnimatingOff;
            if (IsInGameTutorial(m_TutorialID))
            {
                SoundUtil.PlaySFX(m_GameScript.m_Sounds.m_TutorialPenguinSlidesOff);
            }
        }
        else if (gameObject.active) // Playing slide off animation?
        {
            m_State = eState.Idle;
            m_TrackGem = null;
            if (gameObject.active)
            {
                gameObject.SetActiveRecursively(false);
            }
        }

        if (m_GameScript != null)
        {
            // Just in case TutXX didn't stop gadgets wiggling
            m_GameScript.itemPalette.Tut01StopGadgetsWiggling();
            m_GameScript.hudScript.Tut04StopRecastButtonWiggling();
        }
	}
	
	/// <summary>
	/// Actions are only recorded while a tutorial shows. Update clears them after each ShowingText
	/// frame, so an action counts only for the frame that checks it.
	/// </summary>
	public void AddTutorialAction(eActionToClose action)
	{
		if (m_State != eState.Idle)
		{
			m_Actions.Add(action);
			eActionToClose actionToClose = GetActionToClose();
			if (actionToClose == eActionToClose.GadgetInPotThenRecast)
			{
				if (m_ActionStep == 0 &&
					action == eActionToClose.GadgetPlacedInPot)
				{
					m_ActionStep = 1;
				}
				else if (m_ActionStep == 1 &&
						 action == eActionToClose.RecastSelected)
				{
					// Placing the gadget moves to step 1, and a recast after that adds the
					// combined action that Update looks for.
					m_Actions.Add(eActionToClose.GadgetInPotThenRecast);
				}
			}
		}
    }

	private void Update()
	{
        // We're idle?
        if (m_State == eState.Idle)
        {
            // Deactivating stops Update until ShowTutorial switches the object back on.
            gameObject.SetActiveRecursively(false);
            return;
        }

        // We've finished playing the animation to get Piccolo onto the screen?
        if (m_State == eState.AnimatingOn)
        {
            if (!animation.isPlaying)
            {
                string textToShow = LocalizationSystem.getSingleton.getLocalizedString(m_Info.m_Text);

                // If we actually have text to display, set up for text reveal
                // otherwise skip immediately to Piccolo waiting for the player to act
                if ((textToShow != null) && (textToShow.Length > 0))
                {
                    // Select penguin talking
                    SelectPenguinTalkingAudioClip();

                    // Show initial text...
                    PenguinSpeech(textToShow);

                    // WIGGLE BABY WIGGLE! Make 1+ new Explorer gadgets wiggle
                    if (m_TutorialID == eTutorialID.Tut01_GadgetEarned)
                    {
                        m_GameScript.itemPalette.Tut01StartGadgetWiggling();
                    }
                }
                else
                {
                    m_bTextAllShown = true; // Skip text...
                }
                
                m_State = eState.ShowingText;
            }
        }
        else if (m_State == eState.ShowingText)
        {
            if (!m_bTextAllShown)
            {
                // Check when No.2: Wait for text to show all chars and then a button
                if (m_SpeechText.GetRevealProgress() > 0.95f)
                {
                    m_bTextAllShown = true;
                    m_PiccoloAudio.FadeOutAndStop(0.4f);
                }
            }
            else
            {
                // Time counts only after the full reveal, so a Delay close is timed from when the
                // text finished.
                m_fShownTime += Time.deltaTime;
            }


            eActionToClose actionToClose = GetActionToClose();
            string nextText = null;

            if (m_ShowingTextIndex == 0)
            {
                nextText = LocalizationSystem.getSingleton.getLocalizedString(m_Info.m_Text2);
            }
            else if (m_ShowingTextIndex == 1)
            {
                nextText = LocalizationSystem.getSingleton.getLocalizedString(m_Info.m_Text3);
            }

            bool bAnotherText = ((nextText != null) && (nextText.Length > 0));

            bool bActionPerformed = false;
            if (actionToClose == eActionToClose.TapScreen)  // Print and Tap?
            {
                bActionPerformed = Input.GetMouseButtonUp(0);
            }
            else if (actionToClose == eActionToClose.Delay)
            {
                // Delay closes once the shown time passes m_CloseDelaySeconds, or earlier on a
                // tap.
                bActionPerformed = (m_fShownTime > m_Info.m_CloseDelaySeconds) ||
                                   Input.GetMouseButtonUp(0);
            }
            else
            {

                bActionPerformed = m_Actions.Contains(actionToClose);
            }

            if (bActionPerformed)
            {
                // Just in case TutXX didn't stop gadgets wiggling
                m_GameScript.itemPalette.Tut01StopGadgetsWiggling();
                m_GameScript.hudScript.Tut04StopRecastButtonWiggling();

				if (bAnotherText)
				{
					m_ShowingTextIndex++;
					// PenguinSpeech resets the shown time and reveal flag, so each text gets its
					// own delay.
					PenguinSpeech(nextText);
				}
				else
				{
					// Marked as seen only after the last close action; a tutorial hidden earlier
					// will be offered again.
					Settings.progressionData.SetHaveSeenTutorial(m_TutorialID, true);
					
					m_HelpArrow.SetActiveRecursively(false);
					
					// Hide speech bubble and text before we lower Piccolo off the screen... 
					// (it looks better that way when they're messages attached to an explorer gadget space)
					if (m_TutorialID == eTutorialID.Tut04_RecastIntro)
					{
						m_SpeechBubbles[m_SpeechBubbleIndex].SetActiveRecursively(false);
						m_SpeechText.gameObject.SetActiveRecursively(false);
					}
					
                    if (!m_PiccoloAudio.IsFadingOut())
                    {
                        // But leave it playing if he's already fading out due to text
                        // being all shown and the delay having elapsed
					    m_PiccoloAudio.FadeOutAndStop(0.4f);
                    }

					m_State = eState.WaitBeforeShowingFinalText;
				}
			}

			// Cleared every frame in this state so an old action can't close a later text.
			m_Actions.Clear();
        }
        else if (m_State == eState.WaitBeforeShowingFinalText)
		{
			bool bWaitComplete = true;
			if (m_TutorialID == eTutorialID.Tut04_RecastIntro)
			{
				// Always waits one frame, then for as long as the board is resetting.
				if (m_bRecastOneFrameDelay)
				{
					// Skip a frame delay, so the board can
					// animate away first, before we show the text
					bWaitComplete = false;
					m_bRecastOneFrameDelay = false;
				}
				else if (m_GameScript.IsResettingBoard())
				{
					bWaitComplete = false;
				}
			}
			
			if (bWaitComplete)
			{
                string textToShow = LocalizationSystem.getSingleton.getLocalizedString(m_Info.m_TextBeforeClose);
                if ((textToShow != null) && (textToShow.Length > 0))
				{
					PenguinSpeech(textToShow);
					m_State = eState.ShowingTextBeforeClose;
				}
				else
				{
					HideTutorial();
				}
			}
        }
        else if (m_State == eState.ShowingTextBeforeClose)
        {
            float fRevealProgress = m_SpeechText.GetRevealProgress();

			// Only act on a single press of button after the initial text reveal
            if (!m_bFinalTextIgnoreButton &&
                Input.GetMouseButtonUp(0))
            {
                fRevealProgress = 1.0f;
				// Pushes the shown time past the 2-second limit so a tap hides the tutorial on
				// this frame.
				m_fShownTime += 100.0f; // Go straight through to penguin going 
            }
			
			if (Input.GetMouseButtonDown(0))
			{
				m_bFinalTextIgnoreButton = false;
			}

            // Check if we've shown ot the last text message
            if (!m_bTextAllShown)
            {
                // Check when No.2: Wait for text to show all chars and then a button
                if (fRevealProgress > 0.95f)
                {
                    m_bTextAllShown = true;
                    m_PiccoloAudio.FadeOutAndStop(0.4f);
                }
            }

            // Check if final text has shown
            if (fRevealProgress > 0.99f)
            {
                // Accumulate shown time if text finished.
                // This is also incremented via skip above to
                // avoid actually having to check for button here.
                m_fShownTime += Time.deltaTime;

                // The final text stays 2 seconds after it is fully revealed unless tapped.
                if (m_fShownTime > 2.0f)
                {
                    HideTutorial();
                }
            }
        }
        else if (m_State == eState.AnimatingOff)
        {
            if (!animation.isPlaying)
            {
                gameObject.SetActiveRecursively(false);
                m_State = eState.Idle;
            }
        }

        // Runs in every state so a tracked gem keeps its arrow while the tutorial slides on and
        // off.
        TrackGemPosition(); // Call this no matter what the state is
    }

    private void TrackGemPosition()
    {
        // Follows the gem in x and y but keeps the arrow's own z.
        if (m_TrackGem != null && m_HelpArrow.active)
        {
            Transform transHelpArrow = m_HelpArrow.transform;
            float fCurZ = transHelpArrow.position.z;
            Vector3 vGemPos = m_TrackGem.transform.position;
            transHelpArrow.position = new Vector3(vGemPos.x, vGemPos.y, fCurZ);
        }
    }
}
