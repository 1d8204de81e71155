/*
 * Drives the in-level HUD: Awake gathers every renderer and material that must fade, then callers
 * push state in through reset, updateTime, setLevel, UpdateRecast and the show and hide methods,
 * and read back the animation-complete checks. m_PrevTime and m_RecastButtonCount cache the last
 * values written, so text is rewritten only on change, and reset clears both. The fade runs in two
 * steps: FadeInHUD arms it, then UpdateFadeInHUD must be called once per frame to raise alpha
 * until the duration ends. Start finds the GameScript that the pause and recast handlers talk to.
 */
using UnityEngine;

public class HudScript : MonoBehaviour
{
	/// <summary>
	/// Seconds, since the fade timer grows by Time.deltaTime, so the HUD reaches full alpha 1.5 s
	/// after FadeInHUD.
	/// </summary>
	private const float m_fFadeHUDDuration = 1.5f;

	public Camera m_HudCamera;

	public ProgressBar timeBar;

	public ProgressBar levelBar;

	public TextMesh levelText;

	public TextMesh matchesInRowText;

	public TextMesh lastCascadeCountText;

	public PauseMenuScript pauseMenu;

	public LoadingScript m_LoadingScreen;

	public GameTimer m_GameTimer;

	public SunsetScript sunsetScript;

	public TextMesh dayText;

	public TextMesh m_ScoreText;

	public DailyCatchIntroScript m_DailyCatchIntro;

	public EndOfLevelScript m_EndOfLevel;

	public EndOfGameScript m_EndOfGame;

	public GameUnlicensedScript m_GameUnlicensed;

	public TutorialHud m_Tutorial;

	public DailyCatchScript m_DailyCatch;

	public ItemPaletteScript m_ItemPalette;

	public GameObject m_RecastButtonRoot;

	public FrontEndButton m_RecastButton;

	public RecastButtonMesh m_RecastButtonMesh;

	public TextMesh m_RecastButtonText;

	public Color m_RecastRechargeColourNotReady;

	public Color m_RecastRechargeColourIsReady;

	public GameObject m_PauseButton;

	public GameObject m_LevelNameMessage;

	public GameObject m_RecastNoMoreMoves;

	public GameObject m_EndOfLevelMessage;

	public OceanScript m_OceanScript;

	public GameObject[] m_FindHUDMeshesForFade;

	public MeshRenderer[] m_HUDTextForFade;

	public MeshRenderer[] m_HUDTextShadowForFade;

	private Material m_HUDTextMaterial;

	private Material m_HUDTextShadowMaterial;

	private Material m_HUDTextMaterial2;

	private Material m_HUDTextMaterial3;

	/// <summary>
	/// Built in Awake from m_FindHUDMeshesForFade; a null slot marks a renderer the fade loop must
	/// skip.
	/// </summary>
	private MeshRenderer[] m_HUDMeshesForFade;

	private bool m_bFadingInHUD;

	private float m_fFadeTimer;

	private GameScript m_GameScript;

	/// <summary>
	/// -1 differs from any real recast count, so the first UpdateRecast always writes the label.
	/// </summary>
	private int m_RecastButtonCount = -1;

	/// <summary>
	/// -1 forces the first updateTime to push its value to the timer.
	/// </summary>
	private int m_PrevTime = -1;

	private void Awake()
	{
		var list = new System.Collections.Generic.List<MeshRenderer>();
		// Passing true to GetComponentsInChildren includes inactive children, so parts that are
		// hidden now still fade when shown later.
		foreach (GameObject target in m_FindHUDMeshesForFade)
		{
			MeshRenderer[] componentsInChildren = target.GetComponentsInChildren<MeshRenderer>(true);
			list.AddRange(componentsInChildren);
		}
		m_HUDMeshesForFade = list.ToArray();
		int numRenderers = m_HUDMeshesForFade.Length;
        for (int i = 0; i < numRenderers; i++)
        {
            MeshRenderer meshRenderer = m_HUDMeshesForFade[i];
            Material sharedMaterial = meshRenderer.sharedMaterial;
            // Drops renderers whose material has no _Color to set, and text meshes, which fade
            // through the shared text materials instead.
            if (!sharedMaterial.HasProperty("_Color") || m_HUDMeshesForFade[i].GetComponent<TextMesh>() != null)
            {
                m_HUDMeshesForFade[i] = null;
            }
        }

        // .material gives renderer 0 its own instance, and the rest are pointed at that same
        // instance, so one alpha write fades them all; the array must hold at least one entry.
        m_HUDTextMaterial = m_HUDTextForFade[0].material;
		numRenderers = m_HUDTextForFade.Length;
		for (int j = 1; j < numRenderers; j++)
		{
			m_HUDTextForFade[j].sharedMaterial = m_HUDTextMaterial;
		}

        // Same sharing scheme for the text shadows, so their alpha can follow its own curve.
        m_HUDTextShadowMaterial = m_HUDTextShadowForFade[0].material;
		numRenderers = m_HUDTextShadowForFade.Length;
		for (int k = 1; k < numRenderers; k++)
		{
			m_HUDTextShadowForFade[k].sharedMaterial = m_HUDTextShadowMaterial;
		}

        // With the original fonts the day text shares the score text's material instance; when
        // fonts are replaced it keeps its own instance, held in m_HUDTextMaterial3 and faded
        // separately.
        if (!LocalizationSystem.getSingleton.IsReplacingTextMeshFonts())
        {
            m_HUDTextMaterial2 = m_ScoreText.renderer.material;
            dayText.renderer.sharedMaterial = m_HUDTextMaterial2;
            m_HUDTextMaterial3 = null;
        }
        else
        {
            m_HUDTextMaterial2 = m_ScoreText.renderer.material;
            m_HUDTextMaterial3 = dayText.renderer.material;
        }
	}

	private void Start()
	{
		// Looked up in Start so every object's Awake has already run; the pause and recast
		// handlers rely on it being found.
		m_GameScript = (GameScript)FindObjectOfType(typeof(GameScript));
		hideInfoText();
    }

	public void reset()
	{
		// Clears the change caches so the next timer and recast updates rewrite their displays.
		m_RecastButtonCount = -1;
		m_PrevTime = -1;
		setDay(Settings.Level);
		m_RecastButtonMesh.AmountFull = 1f;
		m_ItemPalette.Tut01StopGadgetsWiggling();
		Tut04StopRecastButtonWiggling();
	}

	public void updateTime(float ratio)
	{
		if (Settings.CurrentLevel != null)
		{
			// Adding 0.99 before truncating rounds up, so the display shows 1 until time is fully
			// spent: with a 60 s level, ratio 1 gives 60, ratio 0.001 gives 1 (0.06 + 0.99), ratio
			// 0 gives 0.
			int currSeconds = (int)(ratio * (float)Settings.CurrentLevel.Time + 0.99f);
			// The timer is told only when the whole-second value changes, not every call.
			if (currSeconds != m_PrevTime)
			{
				if (m_GameTimer != null)
				{
					m_GameTimer.UpdateTime(currSeconds);
				}

				m_PrevTime = currSeconds;
			}
		}

		if (sunsetScript != null)
		{
			// The sunset runs opposite to ratio and is kept in 0..1: ratio 1 gives 0, ratio 0.25
			// gives 0.75.
			float normalizedTime = Mathf.Clamp(1f - ratio, 0f, 1f);
			sunsetScript.setNormalizedTime(normalizedTime);
		}
	}

	public void setLevel(int level)
	{
		if (levelText != null)
		{
			// The level index starts at zero but is shown from one: level 0 reads "Lv 1".
			levelText.text = "Lv " + (level + 1);
		}
	}

    static public string GetDayNumberString()
    {
        // The key comes from Settings.Level, not from any argument: level 0 looks up "day_01".
        string stringKey = "day_0" + (Settings.Level + 1);
        return LocalizationSystem.getSingleton.getLocalizedString(stringKey, LocalizationSystem.LocalizedType.FRONTEND);
    }

    public void setDay(int day)
    {
        if (dayText != null)
        {
            // Text comes from the current Settings.Level through GetDayNumberString.
            dayText.text = GetDayNumberString();
        }
    }

    public void showDailyCatchIntro()
    {
        if (m_DailyCatchIntro != null)
        {
			m_DailyCatchIntro.ShowDailyCatch();
        }
    }

    public bool IsDailyCatchIntroComplete()
    {
        if (m_DailyCatchIntro != null)
        {
            return m_DailyCatchIntro.IsComplete();
        }

        // With no intro object there is nothing to wait for, so a caller polling this carries on
        // at once.
        return true;
    }

	public void showLevelComplete(GameScoringScript gameScoring)
	{
		if (m_EndOfLevel != null)
		{
			m_EndOfLevel.ShowEndOfLevel(EndOfLevelScript.eEndOfLevelType.DayCleared, gameScoring);
		}
	}

    public void ShowGameComplete()
    {
        if (m_EndOfGame != null)
        {
            m_EndOfGame.ShowEndOfGame();
        }
    }

    public void ShowGameUnlicensed()
    {
        if (m_GameUnlicensed != null)
        {
            m_GameUnlicensed.ShowEndOfGame();
        }
    }


    public void showTimesUp(GameScoringScript gameScoring)
	{
       if (m_EndOfLevel != null)
        {
            m_EndOfLevel.ShowEndOfLevel(EndOfLevelScript.eEndOfLevelType.OutOfTime, gameScoring);
        }
    }

	public void showMinesTriggered(GameScoringScript gameScoring)
	{
        if (m_EndOfLevel != null)
        {
            m_EndOfLevel.ShowEndOfLevel(EndOfLevelScript.eEndOfLevelType.BoatSunk, gameScoring);
        }
    }

    public void showGameOver()
	{
    }

    public void ShowLevelNameMessage(bool bShow, string levelName)
    {
        // Acts only when the active state changes, so repeated show calls leave the text and
        // position alone.
        if (m_LevelNameMessage != null && m_LevelNameMessage.active != bShow)
        {
            m_LevelNameMessage.SetActiveRecursively(bShow);

            if (bShow)
            {
                TextMesh textMesh = m_LevelNameMessage.GetComponentInChildren<TextMesh>();
                // Puts the text back at its parent's origin before setting the new name.
                textMesh.transform.localPosition = Vector3.zero;
                textMesh.text = levelName;
            }
        }
    }

    public void ShowLevelNameMessageHideAnim()
    {
        if (m_LevelNameMessage != null)
        {
            m_LevelNameMessage.animation.Play("LevelNameMessageHide");
        }
    }

    public bool IsLevelNameMessageComplete()
    {
        if (m_LevelNameMessage != null)
        {
            // Counts as complete once its animation has stopped playing; with no object it reports
            // complete.
            return !m_LevelNameMessage.animation.isPlaying;
        }

        return true;
    }

    public void ShowRecastNoMoreMoves(bool bShow)
    {
        if (m_RecastNoMoreMoves != null)
        {
            m_RecastNoMoreMoves.SetActiveRecursively(bShow);
        }
    }

    public bool IsRecastNoMoreMovesAnimComplete()
    {
        if (m_RecastNoMoreMoves != null)
        {
            return !m_RecastNoMoreMoves.animation.isPlaying;
        }

        return true;
    }

    public void ShowEndOfLevelMessage(bool bShow, string endOfLevelText)
    {
        if (m_EndOfLevelMessage != null)
        {
            m_EndOfLevelMessage.SetActiveRecursively(bShow);

            if (bShow)
            {
                TextMesh textMesh = m_EndOfLevelMessage.GetComponentInChildren<TextMesh>();
                textMesh.transform.localPosition = Vector3.zero;
                textMesh.text = endOfLevelText;
            }
        }
    }

    public bool IsEndOfLevelMessageAnimComplete()
    {
        if (m_EndOfLevelMessage != null)
        {
            return !m_EndOfLevelMessage.animation.isPlaying;
        }

        return true;
    }

    /// <summary>
    /// The recast button root is not switched on here; UpdateRecast decides when it is visible.
    /// </summary>
    public void ShowHUDItems()
    {
        if (dayText != null)
        {
            dayText.gameObject.SetActiveRecursively(true);
        }

        if (m_ScoreText != null)
        {
            m_ScoreText.gameObject.SetActiveRecursively(true);
        }

        if (m_GameTimer != null)
        {
            m_GameTimer.ShowTimer();
        }

        if (m_PauseButton != null)
        {
            m_PauseButton.SetActiveRecursively(true);
        }

        // Catch items are shown through the daily catch script, but HideHUDItems hides them by
        // turning off its whole object.
        if (m_DailyCatch != null)
        {
            m_DailyCatch.ShowCatchItems();
        }

        if (m_ItemPalette != null)
        {
            m_ItemPalette.gameObject.SetActiveRecursively(true);
        }
    }

    public void HideHUDItems()
    {
        if (dayText != null)
        {
            dayText.gameObject.SetActiveRecursively(false);
        }

        if (m_ScoreText != null)
        {
            m_ScoreText.gameObject.SetActiveRecursively(false);
        }

        if (m_GameTimer != null)
        {
            m_GameTimer.HideTimer();
        }

        if (m_RecastButtonRoot != null)
        {
            m_RecastButtonRoot.SetActiveRecursively(false);
        }

        if (m_PauseButton != null)
        {
            m_PauseButton.SetActiveRecursively(false);
        }

        if (m_DailyCatch != null)
        {
            m_DailyCatch.gameObject.SetActiveRecursively(false);
        }

        if (m_ItemPalette != null)
        {
            m_ItemPalette.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Turns off every overlay panel, message and tutorial; Start calls it so the level opens with
    /// none of them showing.
    /// </summary>
    public void hideInfoText()
	{
        if (m_DailyCatchIntro != null)
        {
            m_DailyCatchIntro.HideDailyCatch();
        }

        if (m_EndOfLevel != null)
        {
            m_EndOfLevel.HideEndOfLevel();
        }

        if (m_EndOfGame != null)
        {
            m_EndOfGame.HideEndOfGame();
        }

        if (m_GameUnlicensed != null)
        {
            m_GameUnlicensed.HideEndOfGame();
        }

        if (m_LevelNameMessage != null)
        {
            m_LevelNameMessage.SetActiveRecursively(false);
        }

        if (m_RecastNoMoreMoves != null)
        {
            m_RecastNoMoreMoves.SetActiveRecursively(false);
        }

        if (m_EndOfLevelMessage != null)
        {
            m_EndOfLevelMessage.SetActiveRecursively(false);
        }

        if (m_Tutorial != null)
        {
            m_Tutorial.HideTutorial();
        }
    }

    private void OnPauseButton()
	{
		m_GameScript.PauseGame();
	}

	private void OnRecastButton()
	{
		// A tap counts only when the press animation is not already running, at least one recast
		// is available and the tutorial permits it.
		if (m_RecastButton != null
            && !m_RecastButton.animation.isPlaying
			&& m_GameScript.GetNumRecastsAvailable() > 0
			&& m_Tutorial.IsRecastButtonAllowed())
		{
			// Sends a "Recast" message by hash to the GameScript, then plays the press animation
			// and stops the root's wiggle.
			Dispatcher.SendMessage(this, m_GameScript, Hash.MakeHash("Recast"));
			m_RecastButton.animation.Play();
            m_RecastButtonRoot.animation.Stop();
			m_Tutorial.AddTutorialAction(TutorialHud.eActionToClose.RecastSelected);
		}
	}

    public void UpdateRecast(int recastCount, bool bMoreRecastsComing, float fProgressToNextRecast)
    {
        // Skipped while the press animation plays, so the button does not change in mid-press.
        if (m_RecastButtonRoot != null && m_RecastButton != null && !m_RecastButton.animation.isPlaying)
        {
            // The button shows if recasts remain or one is recharging. Count 0, recharging,
            // progress 0.4 gives a visible button with the not-ready colour filled to 0.4; count 2
            // and not recharging gives the ready colour filled to 1.
            bool bRecastButtonShouldBeVisible = recastCount > 0;

            float fillAmount = 1f;
            Color recastRechargeColour = m_RecastRechargeColourIsReady;
			if (recastCount == 0)
			{
				recastRechargeColour = m_RecastRechargeColourNotReady;
			}

            if (bMoreRecastsComing)
            {
                bRecastButtonShouldBeVisible = true;
                fillAmount = fProgressToNextRecast;
            }

            m_RecastButtonMesh.AmountFull = fillAmount;
            m_RecastButtonMesh.m_Colour1 = recastRechargeColour;

            // The label is rewritten only when the count changes.
            if (recastCount != m_RecastButtonCount)
            {
                m_RecastButtonText.text = recastCount.ToString();
                m_RecastButtonCount = recastCount;
            }

            if (m_RecastButtonRoot.active != bRecastButtonShouldBeVisible)
            {
                m_RecastButtonRoot.SetActiveRecursively(bRecastButtonShouldBeVisible);
            }

            // Wiggles while a recast can be used; otherwise stops it and resets the rotation so
            // the button is not left tilted mid-wiggle.
            if (recastCount > 0)
            {
                if (!m_RecastButtonRoot.animation.isPlaying)
                {
                    m_RecastButtonRoot.animation.Play("WidgetItemWiggle");
                }
            }
			else
            {
				if (m_RecastButtonRoot.animation.isPlaying)
				{
					m_RecastButtonRoot.animation.Stop();
					m_RecastButtonRoot.transform.localRotation = Quaternion.identity;
				}
            }
        }
    }

    public void FadeInHUD()
    {
        // Arms the fade from zero; nothing changes until UpdateFadeInHUD is called each frame.
        m_bFadingInHUD = true;
        m_fFadeTimer = 0f;
    }

    public void UpdateFadeInHUD()
    {
        if (m_bFadingInHUD)
        {
            m_fFadeTimer += Time.deltaTime;

            float fFadeAmount = 1f;
            // After the duration alpha is pinned at 1 for a final pass, the fade ends and the
            // daily catch materials are restored. Midway, 0.75 s gives 0.5.
            if (m_fFadeTimer > m_fFadeHUDDuration)
            {
                m_bFadingInHUD = false;
				m_DailyCatch.RestoreCatchItemMaterials();
            }
            else
            {
                fFadeAmount = m_fFadeTimer / m_fFadeHUDDuration;
            }

            int numHUDMeshes = m_HUDMeshesForFade.Length;
            for (int i = 0; i < numHUDMeshes; i++)
            {
                if (m_HUDMeshesForFade[i] != null)
                {
                    // .material gives each renderer its own instance, so changing its alpha does
                    // not touch other users of the shared material.
                    Material hudMat = m_HUDMeshesForFade[i].material;
                    Color clr = hudMat.color;
                    clr.a = fFadeAmount;
                    hudMat.color = clr;
                }
            }

            m_RecastButtonMesh.Alpha = fFadeAmount;
            m_OceanScript.Backdrop.SetBackdropHUDFade(fFadeAmount);
            m_ItemPalette.SetHUDFade(fFadeAmount);
            m_DailyCatch.SetHUDFade(fFadeAmount);
			m_GameTimer.SetHUDFade(fFadeAmount);

			Material mat;
			Color color;

			mat = m_HUDTextMaterial;
			color = mat.color;
			color.a = fFadeAmount;
			mat.color = color;

			// Shadows stay invisible until text alpha reaches 0.7, then ramp to full over the last
			// 0.3: fade 0.85 gives 0.5, fade 1 gives 1.
			float shadowFade = (fFadeAmount < 0.7f) ? 0 : (fFadeAmount - 0.7f) / 0.3f;

			mat = m_HUDTextShadowMaterial;
			color = mat.color;
			color.a = shadowFade;
			mat.color = color;

			mat = m_HUDTextMaterial2;
			color = mat.color;
			color.a = fFadeAmount;
			mat.color = color;

            // Set only when fonts are replaced, since otherwise the day text shares
            // m_HUDTextMaterial2.
            if (m_HUDTextMaterial3 != null)
            {
                mat = m_HUDTextMaterial3;
                color = mat.color;
                color.a = fFadeAmount;
                mat.color = color;
            }
        }
    }

    public void Tut04StartRecastButtonWiggling()
    {
    }

    public void Tut04StopRecastButtonWiggling()
    {
    }
}
