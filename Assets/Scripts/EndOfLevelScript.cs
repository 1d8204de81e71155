/*
 * Runs the end-of-day results screen as a state machine whose states are shared static instances
 * that act on the entity passed in. ShowEndOfLevel loads the scores and the prior best, then
 * enters stateStart, which fades the background in. The title state shows the location, day and
 * buttons, then either stops (boat sunk) or counts up the catch, time bonus and gadget bonus in
 * turn, with a pause between each. While counting, the running total drives the highscore display
 * and awards stars against the level thresholds. Afterwards it waits for tutorial popups, may play
 * the high-five, and settles in stateIdle.
 */
using System.Xml.Serialization;
using UnityEngine;

public class EndOfLevelScript : StateMachine<EndOfLevelScript>
{
    // The number of different kinds of score item (must match array sizes below)
    private const int m_NumScoreItems = 3;

    public GameScript m_GameScript;

    public enum eEndOfLevelType
    {
        DayCleared,
        OutOfTime,
        BoatSunk,
    }

    private eEndOfLevelType m_EndType;

    public enum eAction
    {
        None,
        Retry,
        ReturnToMap,
        NextDay,
    }

    private eAction m_ButtonSelected;
    public eAction ButtonSelected { get { return m_ButtonSelected; } }

    public GameObject m_BottomButtons;
    public FrontEndButton m_NextDayButton;

    public Animation m_EndOfLevelMessageAnim;
    public Transform m_EndOfLevelMessageTextTransform;

    public PlaneMesh m_Background;

    public TextMesh m_LocationText;
    public TextMesh m_DayText;

    public GameObject m_HighScoreRoot;
    public TextMesh m_HighScore;
    public Animation m_HighScoreTextAnim;
    public Animation m_HighScoreStarsAnim;
    public PlaneMesh[] m_HighScoreStars;

    public GameObject m_ScoreSummaryRoot;

    public GameObject[] m_SummaryItemRoot;
    public TextMesh[] m_SummaryItemText;
    public TextMesh[] m_SummaryItemScore;
    public ResultStar[] m_ResultStars;
    public Material m_StarOn;
    public Material m_StarOff;
    public SoundUtil.AudioClipAndVolume m_CashSound;
    public SoundUtil.AudioClipAndVolume m_StarSound;
    public Color m_NoBonusColour;

    public Animation m_High5Anim;
    public GameObject m_High5Root;
    public ParticleEmitter m_Confetti;

    public int m_ScoreAnimRate = 1000;

    // Runtime variables
    private float m_fCurrentScore;
    /// <summary>
    /// One slot per score item, plus a final slot holding their sum, which matches summary row 3.
    /// </summary>
    private int[] m_Scores = new int[m_NumScoreItems + 1];
    private int m_CurrentScoreItem;
    private int m_CurrentNumStars;
    private bool m_bNextLevelUnlocked;
    /// <summary>
    /// Static, so it is shared by every instance; it is cleared when a result is shown or its text
    /// is fetched, and set by ShowResultStars.
    /// </summary>
    private static bool m_buttonPressValid = false;

    // Highscore status before current playthrough
    private int m_HighscoreScore;
    /// <summary>
    /// Seconds since the displayed highscore last rose; used to space out replays of its text
    /// animation.
    /// </summary>
    private float m_fTimeSinceHighscoreUpdated;
    private int m_HighscoreNumStars;

    // Timing variables
    private float m_fTimer;
    private float m_fFadeTimer;
    /// <summary>
    /// Background fade-in length in seconds.
    /// </summary>
    private float m_fFadeDuration = 0.8f;

    private TutorialHud m_TutorialHud;

    private bool m_bShowHigh5Anim;

    #region EndOfLevelState

    //------------------------------------------------------------------------
    // state_Idle
    //------------------------------------------------------------------------
    public class state_Idle : State<EndOfLevelScript>
    {
        //
        // Executed when this state is entered
        //
        public override void Enter(EndOfLevelScript entity)
        {
        }

        //
        // Called by the owner EndOfLevelScript, per update cycle
        //
        public override void Execute(EndOfLevelScript entity, float fTime)
        {
        }

        //
        // Executed when this state is exited
        //
        public override void Exit(EndOfLevelScript entity)
        {
        }
    }

    //------------------------------------------------------------------------
    // state_Start
    //------------------------------------------------------------------------
    public class state_Start : State<EndOfLevelScript>
    {
        //
        // Executed when this state is entered
        //
        public override void Enter(EndOfLevelScript entity)
        {
            // Scale and alpha are reset before the move animation plays, so the message always
            // starts fully visible at normal size.
            entity.m_EndOfLevelMessageTextTransform.localScale = Vector3.one;
            entity.m_EndOfLevelMessageTextTransform.GetComponent<AnimMaterialProperty>().m_Alpha = 1.0f;
            entity.m_EndOfLevelMessageAnim.Play("EndOfLevelMessageMove");
            
            entity.BeginBackgroundFade();

            entity.m_CurrentScoreItem = 0;
            entity.m_CurrentNumStars = 0;
        }

        //
        // Called by the owner EndOfLevelScript, per update cycle
        //
        public override void Execute(EndOfLevelScript entity, float fTime)
        {
            // Wait until the fade is complete
            if (entity.UpdateBackgroundFade())
            {
                entity.m_GameScript.EnableGameCamerasEndOfDay();
                // Now show the day title
                entity.ChangeState(stateShowTitle);
            }
        }

        //
        // Executed when this state is exited
        //
        public override void Exit(EndOfLevelScript entity)
        {
        }
    }

    //------------------------------------------------------------------------
    // state_ShowTitle
    //------------------------------------------------------------------------
    public class state_ShowTitle : State<EndOfLevelScript>
    {
        //
        // Executed when this state is entered
        //
        public override void Enter(EndOfLevelScript entity)
        {
            entity.m_LocationText.gameObject.SetActiveRecursively(true);
            entity.m_DayText.gameObject.SetActiveRecursively(true);

            // A prior best of 0 leaves the highscore box hidden until the count-up beats it.
            if (entity.m_HighscoreScore > 0)
            {
                entity.m_HighScoreRoot.SetActiveRecursively(true);
                entity.m_HighScore.text = entity.m_HighscoreScore.ToString();
                entity.ShowStars(entity.m_HighScoreStars, entity.m_HighscoreNumStars);
            }

            // Don't show the next day button if the next day
            // hasn't been unlocked.
            entity.m_BottomButtons.SetActiveRecursively(true);
            if (!entity.m_bNextLevelUnlocked)
            {
                entity.m_NextDayButton.gameObject.SetActiveRecursively(false);
            }

            entity.ShowResultStars(0);
            // Pause in seconds before scoring starts.
            entity.m_fTimer = 0.6f;
        }

        //
        // Called by the owner EndOfLevelScript, per update cycle
        //
        public override void Execute(EndOfLevelScript entity, float fTime)
        {
            entity.m_fTimer -= Time.deltaTime;
            if (entity.m_fTimer < 0.0f)
            {
                // A sunk boat skips the score count-up and goes straight to the end.
                if (entity.m_EndType == eEndOfLevelType.BoatSunk)
                {
                    entity.ChangeState(EndOfLevelScript.stateComplete);
                }
                else
                {
                    entity.ChangeState(stateShowScoreItem);
                }
            }
        }

        //
        // Executed when this state is exited
        //
        public override void Exit(EndOfLevelScript entity)
        {
        }
    }

    //------------------------------------------------------------------------
    // state_ShowScoreItem
    //------------------------------------------------------------------------
    public class state_ShowScoreItem : State<EndOfLevelScript>
    {
        //
        // Executed when this state is entered
        //
        public override void Enter(EndOfLevelScript entity)
        {
            // Enable the row for this score item
            entity.m_SummaryItemRoot[entity.m_CurrentScoreItem].SetActiveRecursively(true);

            entity.m_fCurrentScore = 0.0f;
            entity.m_SummaryItemScore[entity.m_CurrentScoreItem].text = "0";

            // The final summation is always on
            entity.m_SummaryItemRoot[3].SetActiveRecursively(true);

            // The cash sound plays only for items worth more than zero.
            if (entity.m_Scores[entity.m_CurrentScoreItem] > 0)
            {
                SoundUtil.PlaySFX(entity.m_CashSound);
            }

            // A large value makes the first highscore rise in this item replay the text animation
            // at once instead of waiting out the 0.3 s gap.
            entity.m_fTimeSinceHighscoreUpdated = 1000.0f;
        }

        //
        // Called by the owner EndOfLevelScript, per update cycle
        //
        public override void Execute(EndOfLevelScript entity, float fTime)
        {
            int scoreItem = entity.m_CurrentScoreItem;

            // Animate the score
            entity.m_fCurrentScore += Time.deltaTime * entity.m_ScoreAnimRate;
            // At the default rate of 1000 points per second, an item worth 2500 takes about 2.5 s
            // to count up.
            int totalScore = (int)entity.m_fCurrentScore;
            int reqScore = entity.m_Scores[scoreItem];

            bool bFinished = false;
            // Overshoot is clamped to the exact item score. Because the comparison is strict, a
            // frame that lands exactly on the score finishes on the following frame.
            if (totalScore > reqScore)
            {
                entity.m_fCurrentScore = reqScore;
                totalScore = reqScore;
                // Go onto the next score item next update
                bFinished = true;
            }

            // Caclulate the accumulated score for the total
            int totalAccumulatedScore = totalScore;
            // Adds the items already finished; e.g. with 1200 and 300 done and 150 counted so far
            // in item 2, the total reads 1650.
            for (int i = 0; i < scoreItem; ++i)
            {
                totalAccumulatedScore += entity.m_Scores[i];
            }

            // Update item and total score counters
            entity.m_SummaryItemScore[scoreItem].text = totalScore.ToString();
            // Index m_NumScoreItems (3) is the total row.
            entity.m_SummaryItemScore[m_NumScoreItems].text = totalAccumulatedScore.ToString();

            // Check to see if this score is beyond the current highscore
            if (totalAccumulatedScore > entity.m_HighscoreScore)
            {
                if (!entity.m_HighScoreRoot.active)
                {
                    entity.m_HighScoreRoot.SetActiveRecursively(true);
                }
                entity.m_HighscoreScore = totalAccumulatedScore;
                entity.m_HighScore.text = totalAccumulatedScore.ToString();
                // The text animation restarts only when it is idle and the total has not risen for
                // 0.3 s, so a steady climb plays it once rather than every frame.
                if (!entity.m_HighScoreTextAnim.isPlaying && entity.m_fTimeSinceHighscoreUpdated > 0.3f)
                {
                    entity.m_HighScoreTextAnim.Play();
                }
                entity.m_fTimeSinceHighscoreUpdated = 0.0f;
            }
            else
            {
                entity.m_fTimeSinceHighscoreUpdated += Time.deltaTime;
            }

            // Calculate number of stars required for the current aggregated score
            int numStars = 0;
            // Thresholds are checked from the highest down, so a total exactly equal to Star2Score
            // gives 2 stars.
            if (totalAccumulatedScore >= Settings.CurrentLevel.Star3Score)
            {
                numStars = 3;
            }
            else if (totalAccumulatedScore >= Settings.CurrentLevel.Star2Score)
            {
                numStars = 2;
            }
            else if (totalAccumulatedScore >= Settings.CurrentLevel.Star1Score)
            {
                numStars = 1;
            }

            // Stars are only added during the count-up, so each new level plays the star sound
            // once.
            if (numStars > entity.m_CurrentNumStars)
            {
                entity.m_CurrentNumStars = numStars;
                entity.ShowResultStars(numStars);
                SoundUtil.PlaySFX(entity.m_StarSound);
                // Play sound to continue the celebration
                if ( (entity.m_CurrentNumStars >= 3) && (entity.m_TutorialHud != null))
                {
                    entity.m_TutorialHud.ShowTutorialPenguin(entity.m_GameScript, TutorialHud.eTutorialID.EndOfLevel_Great);
                    SoundUtil.PlaySFX(entity.m_GameScript.m_Sounds.m_SuperSuccess3Stars);
                }

                // The displayed best star count rises with the new stars if they beat it.
                if (numStars > entity.m_HighscoreNumStars)
                {
                    entity.m_HighscoreNumStars = numStars;
                    entity.ShowStars(entity.m_HighScoreStars, numStars);
                    if (!entity.m_HighScoreStarsAnim.isPlaying)
                    {
                        entity.m_HighScoreStarsAnim.Play();
                    }
                }

                // The confetti starts only once, pre-simulated by one second so that it appears
                // already in full flow.
                if (entity.m_bShowHigh5Anim && numStars > 0)
                {
                    GameObject confetti = entity.m_Confetti.gameObject;
                    if (!confetti.active)
                    {
                        confetti.SetActiveRecursively(true);
                        entity.m_Confetti.Simulate(1.0f);
                    }
                }
            }

            if (bFinished)
            {
                entity.ChangeState(stateShowScoreItemPause);
            }
        }

        //
        // Executed when this state is exited
        //
        public override void Exit(EndOfLevelScript entity)
        {
        }
    }

    //------------------------------------------------------------------------
    // state_ShowScoreItemPause
    //------------------------------------------------------------------------
    public class state_ShowScoreItemPause : State<EndOfLevelScript>
    {
        //
        // Executed when this state is entered
        //
        public override void Enter(EndOfLevelScript entity)
        {
            // Half-second pause between score items.
            entity.m_fTimer = 0.5f;
        }

        //
        // Called by the owner EndOfLevelScript, per update cycle
        //
        public override void Execute(EndOfLevelScript entity, float fTime)
        {
            entity.m_fTimer -= Time.deltaTime;
            if (entity.m_fTimer < 0)
            {
                // Move to the next score item, when we've reached not another normal
                // score item, show the summation.
                entity.m_CurrentScoreItem++;
                // Items 0 to 2 are the catch, time bonus and gadget bonus rows. After item 2 the
                // index reaches 3, and the sequence moves on to waiting for tutorials.
                entity.ChangeState(entity.m_CurrentScoreItem <= 2 ? stateShowScoreItem : stateWaitForPenguin1);
            }
        }

        //
        // Executed when this state is exited
        //
        public override void Exit(EndOfLevelScript entity)
        {
        }
    }

    //------------------------------------------------------------------------
    // state_WaitForPenguin1
    //------------------------------------------------------------------------
    public class state_WaitForPenguin1 : State<EndOfLevelScript>
    {
        //
        // Executed when this state is entered
        //
        public override void Enter(EndOfLevelScript entity)
        {

        }

        //
        // Called by the owner EndOfLevelScript, per update cycle
        //
        public override void Execute(EndOfLevelScript entity, float fTime)
        {
            // Waits while a tutorial popup, such as the three-star one, is still on screen.
            if ( (entity.m_TutorialHud == null) || (!entity.m_TutorialHud.IsShowingTutorial()))
            {
                if (entity.m_bShowHigh5Anim)
                {
                    entity.ChangeState(stateHigh5Anim);
                }
                else
                {
                    entity.ChangeState(stateWaitForPenguin2);
                }
            }
        }

        //
        // Executed when this state is exited
        //
        public override void Exit(EndOfLevelScript entity)
        {
        }
    }

    //------------------------------------------------------------------------
    // state_WaitForPenguin2
    //------------------------------------------------------------------------
    public class state_WaitForPenguin2 : State<EndOfLevelScript>
    {
        //
        // Executed when this state is entered
        //
        public override void Enter(EndOfLevelScript entity)
        {
            if (entity.m_TutorialHud != null)
            {
                Progression.LevelProgress progress =
                    Settings.progressionData.getLevelProgress(Settings.CurrentLevel);
                // The map-unlocked popup shows only when this day unlocked the next level and it
                // is the last day at the location.
                if (entity.m_GameScript.WasNextLevelUnlocked() && (Settings.progressionData.IsFinalLevelAtLocation(progress)))
                {
                    entity.m_TutorialHud.ShowTutorialPenguin(entity.m_GameScript, TutorialHud.eTutorialID.EndOfLevel_MapUnlocked);
                }
            }
        }

        //
        // Called by the owner EndOfLevelScript, per update cycle
        //
        public override void Execute(EndOfLevelScript entity, float fTime)
        {
            if ( (entity.m_TutorialHud == null) || (!entity.m_TutorialHud.IsShowingTutorial()))
            {
                entity.ChangeState(stateComplete);
            }
        }

        //
        // Executed when this state is exited
        //
        public override void Exit(EndOfLevelScript entity)
        {
        }
    }

    //------------------------------------------------------------------------
    // state_High5_Anim
    //------------------------------------------------------------------------
    public class state_High5Anim : State<EndOfLevelScript>
    {
        //
        // Executed when this state is entered
        //
        public override void Enter(EndOfLevelScript entity)
        {
            entity.m_High5Root.SetActiveRecursively(true);
        }

        //
        // Called by the owner EndOfLevelScript, per update cycle
        //
        public override void Execute(EndOfLevelScript entity, float fTime)
        {
            // The high-five root stays on until its animation ends, then hides and the sequence
            // finishes.
            if (!entity.m_High5Anim.isPlaying)
            {
                entity.m_High5Root.SetActiveRecursively(false);
                entity.ChangeState(stateComplete);
            }
        }

        //
        // Executed when this state is exited
        //
        public override void Exit(EndOfLevelScript entity)
        {
        }
    }

    //------------------------------------------------------------------------
    // state_Complete
    //------------------------------------------------------------------------
    public class state_Complete : State<EndOfLevelScript>
    {
        //
        // Executed when this state is entered
        //
        public override void Enter(EndOfLevelScript entity)
        {
            Application.targetFrameRate = Settings.PausedTargetFrameRate;
        }

        //
        // Called by the owner EndOfLevelScript, per update cycle
        //
        public override void Execute(EndOfLevelScript entity, float fTime)
        {
            // Drops to idle on the next update, leaving the screen shown while ButtonSelected
            // waits to be read.
            entity.ChangeState(stateIdle);
        }

        //
        // Executed when this state is exited
        //
        public override void Exit(EndOfLevelScript entity)
        {
        }
    }

    //------------------------------------------------------------------------
    // Static instances of each EndOfLevelState, responsible for various behaviours.
    //------------------------------------------------------------------------
    public static State<EndOfLevelScript> stateIdle = new state_Idle();
    public static State<EndOfLevelScript> stateStart = new state_Start();
    public static State<EndOfLevelScript> stateShowTitle = new state_ShowTitle();
    public static State<EndOfLevelScript> stateShowScoreItem = new state_ShowScoreItem();
    public static State<EndOfLevelScript> stateShowScoreItemPause = new state_ShowScoreItemPause();
    public static State<EndOfLevelScript> stateWaitForPenguin1 = new state_WaitForPenguin1();
    public static State<EndOfLevelScript> stateWaitForPenguin2 = new state_WaitForPenguin2();
    public static State<EndOfLevelScript> stateHigh5Anim = new state_High5Anim();
    public static State<EndOfLevelScript> stateComplete = new state_Complete();
    #endregion // EndOfLevelState

    #region EndOfLevelScript

    //
    // Returns the owner of the state machine
    //
    public override EndOfLevelScript getOwner()
    {
        return this;
    }
    //
    // Overrides the default UpdateLogic behaviour.
    //
    public override void UpdateLogic(float fTime)
    {
        base.UpdateLogic(fTime);
    }


    /// <summary>
    /// Maps the result type to a localisation key; any type other than DayCleared and BoatSunk,
    /// that is OutOfTime, uses the out-of-time text. It also clears the shared button gate.
    /// </summary>
    public static string GetEndOfLevelResultText(eEndOfLevelType type)
    {
        m_buttonPressValid = false;
        string resultKey = null;
        if (type == eEndOfLevelType.DayCleared)
        {
            resultKey = "complete";
        }
        else if (type == eEndOfLevelType.BoatSunk)
        {
            resultKey = "ship";
        }
        else
        {
            resultKey = "outtime";
        }
        return LocalizationSystem.getSingleton.getLocalizedString(resultKey);
    }

    public void ShowEndOfLevel(eEndOfLevelType type, GameScoringScript gameScoring)
    {
        m_buttonPressValid = false;

        // The level progression data at the end of the day
        Progression.LevelProgress progressEnd = Settings.progressionData.getLevelProgress(Settings.CurrentLevel);

        m_EndType = type;
        m_ButtonSelected = eAction.None;

        // The tutorial HUD is fetched on each showing; the penguin states treat null as having no
        // popup to wait for.
        m_TutorialHud = m_GameScript.hudScript.m_Tutorial;

        // Show the end of day root
        gameObject.active = true;
        m_Background.gameObject.active = true;
        // Result stars start hidden; ShowResultStars reveals them during the title state.
        for (int i = 0; i < m_ResultStars.Length; ++i )
        {
            m_ResultStars[i].gameObject.SetActiveRecursively(false);
        }

        m_LocationText.text = LocalizationSystem.getSingleton.getLocalizedString(Settings.gameLevelData.Groups[(int)Settings.Location].Name);
        m_DayText.text = HudScript.GetDayNumberString();
        m_Scores[0] = gameScoring.DaysCatchScore;
        m_Scores[1] = gameScoring.TimeBonus;
        m_Scores[2] = gameScoring.GadgetBonus;
        // Index 3 holds the sum of the three items, which is the value the count-up ends at.
        m_Scores[3] = m_Scores[0] + m_Scores[1] + m_Scores[2];

        m_fCurrentScore = 0.0f;
        m_CurrentScoreItem = 0;
        m_CurrentNumStars = 0;

        m_bNextLevelUnlocked = Settings.progressionData.IsNextLevelUnlocked(progressEnd);
        m_bShowHigh5Anim = false;
        // On the last day of a location from Antarctic onward, earning any star marks the next
        // level as unlocked and queues the high-five and confetti.
        if ( (Settings.progressionData.IsFinalLevelAtLocation(progressEnd)) &&
            (Settings.Location >= Settings.Locations.Antarctic) && (progressEnd.stars > 0))
        {
            m_bNextLevelUnlocked = true;
            m_bShowHigh5Anim = true;
        }

        // The pre-game best is used so that the count-up can show it being beaten.
        m_HighscoreScore = m_GameScript.GetHighscoreBeforeGame();
        m_HighscoreNumStars = m_GameScript.GetStarsBeforeGame();
        ShowStars(m_HighScoreStars, m_HighscoreNumStars);
        m_fTimeSinceHighscoreUpdated = 0.0f;

        // When time ran out, the time and gadget bonus rows are tinted with the no-bonus colour;
        // otherwise they take the catch row's normal text colour, undoing any earlier tint.
        Color colDeactive = m_NoBonusColour;
        if (type != eEndOfLevelType.OutOfTime)
        {
            colDeactive = m_SummaryItemText[0].renderer.sharedMaterial.color;
        }

        for (int i = 1; i < 3; ++i)
        {
            MeshRenderer[] renderdrs = m_SummaryItemRoot[i].GetComponentsInChildren<MeshRenderer>(true);
            foreach(MeshRenderer r in renderdrs)
            {
                // material gives each renderer its own instance, so the tint affects only these
                // rows.
                r.material.color = colDeactive;
            }
        }

        ChangeState(stateStart);
    }


    /// <summary>
    /// Also clears the next-level flag and hides any tutorial popup still showing.
    /// </summary>
    public void HideEndOfLevel()
    {
        m_ButtonSelected = eAction.None;

        if (gameObject.active)
        {
            gameObject.SetActiveRecursively(false);
        }
        if (m_TutorialHud != null)
        {
            m_TutorialHud.HideTutorial();
        }
        m_bNextLevelUnlocked = false;
    }

    /// <summary>
    /// The first numStars entries get the on material and the rest get off; e.g. 2 stars over 3
    /// gives on, on, off.
    /// </summary>
    private void ShowStars(PlaneMesh[] stars, int numStars)
    {
        for (int i = 0; i < stars.Length; ++i)
        {
            stars[i].setMaterial(i < numStars ? m_StarOn : m_StarOff);
        }
    }

    private void ShowResultStars(int numStars)
    {
        for (int i = 0; i < m_ResultStars.Length; ++i)
        {
            m_ResultStars[i].ShowStar(i < numStars);
        }
        // The first call comes from the title state with zero stars, and from then on the buttons
        // respond.
        m_buttonPressValid = true;
    }

    /// <summary>
    /// Runs one update to apply a near-zero alpha at once, then zeroes the timer again so the
    /// fade's first real update starts from the beginning.
    /// </summary>
    private void BeginBackgroundFade()
    {
        m_fFadeTimer = 0.0f;
        UpdateBackgroundFade();
        m_fFadeTimer = 0.0f;
    }
    /// <summary>
    /// Returns true once the fade has run longer than m_fFadeDuration, with alpha left at 1; e.g.
    /// after 0.4 s of 0.8 s, alpha is 0.5.
    /// </summary>
    private bool UpdateBackgroundFade()
    {
        float t = 1.0f;
        bool bFinished = false;
        m_fFadeTimer += Time.deltaTime;
        if (m_fFadeTimer > m_fFadeDuration)
        {
            bFinished = true;
        }
        else
        {
            t = m_fFadeTimer / m_fFadeDuration;
        }
        m_Background.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, t);

        return bFinished;
    }

    // The event handler registered for the Return To Map button
    private void OnReturnToMap(FrontEndItem item)
    {
        // Presses made before the result stars first appear are ignored.
        if (m_buttonPressValid)
        {
            m_ButtonSelected = eAction.ReturnToMap;
        }
    }

    // The event handler registered for the Retry button
    private void OnRetry(FrontEndItem item)
    {
        if (m_buttonPressValid)
        {
            m_ButtonSelected = eAction.Retry;
        }
    }

    // The event handler registered for the Next Day button
    private void OnNextDay(FrontEndItem item)
    {
        if (m_buttonPressValid)
        {
            m_ButtonSelected = eAction.NextDay;
        }
    }

    #endregion // EndOfLevelScript
}
