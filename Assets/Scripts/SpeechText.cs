/*
 * Reveals multi-line text one character at a time across a fixed set of TextMesh lines, each with
 * an optional shadow copy. RevealText splits the string on newlines, centres each line
 * horizontally on a given point, stacks the lines vertically around it and picks a reveal speed
 * for the current language. Update then fills one line at a time at that speed and moves on when a
 * line is complete, while GetRevealProgress reports characters shown over the total.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeechText : MonoBehaviour
{
    [System.Serializable]
    public class RevealSpeedForLanguage
    {
        public SystemLanguage m_Language;
        public float m_fRevealCharsPerSec;
    }

    public TextMesh[] m_TextLineMeshes;
    public TextMesh[] m_TextLineShadowMeshes;
    public RevealSpeedForLanguage[] m_RevealSpeedsForLanguage;
    public float m_fRevealCharsPerSecDefault = 12.0f;

    private float m_fRevealCharsPerSec;
    private float m_fLineSpacing = 45.0f;

    private int m_NumLines;
    private string[] m_TextLines;

    private bool m_bRevealingText;
    private int m_CurrentLine;
    private float m_fNumCharsToShow;
    private int m_PrevNumCharsToShow;
    private int m_TotalNumChars;
    private int m_TotalCharsShown;

    private Vector3 m_vShadowOffset;

    private void Awake()
    {
        if (m_TextLineMeshes.Length > 1)
        {
            // Line spacing is taken from where the first two meshes sit in the scene; with only
            // one mesh, the 45-unit default stays.
            m_fLineSpacing = m_TextLineMeshes[0].transform.position.y - m_TextLineMeshes[1].transform.position.y;
        }

        if (m_TextLineShadowMeshes[0] != null)
        {
            m_vShadowOffset = m_TextLineShadowMeshes[0].transform.position - m_TextLineMeshes[0].transform.position;
        }
    }

    public void ResetText()
    {
        m_bRevealingText = false;
        m_TotalNumChars = m_TotalCharsShown = 0;
        int NumLines = m_TextLineMeshes.Length;
        for (int LineIndex = 0; LineIndex < NumLines; LineIndex++)
        {
            m_TextLineMeshes[LineIndex].text = string.Empty;
            if (m_TextLineShadowMeshes[LineIndex] != null)
            {
                m_TextLineShadowMeshes[LineIndex].text = string.Empty;
            }
        }
    }

    public float GetRevealProgress()
    {
        // Returns 0 before any reveal or after ResetText, which also avoids dividing by zero.
        if (m_TotalNumChars == 0)
            return 0.0f;
        return (float)(m_TotalCharsShown) / (float)(m_TotalNumChars);
    }

    public void RevealText(string text, Vector3 vTextCentrePos)
    {
        char[] splits = new char[] { '\n' };
        m_TextLines = text.Split(splits);
        // Lines beyond the available meshes are dropped and are not counted in the total.
        m_NumLines = Mathf.Min(m_TextLines.Length, m_TextLineMeshes.Length);

        m_TotalNumChars = 0;
        m_TotalCharsShown = 0;

        // Starts half the stack's height above the centre: three lines at spacing 45 give
        // (3-1)*0.5*45 = 45 above, ending 45 below.
        float fPosY = vTextCentrePos.y + (float)(m_NumLines - 1) * 0.5f * m_fLineSpacing;

        for (int LineIndex = 0; LineIndex < m_NumLines; LineIndex++)
        {
            m_TotalNumChars += m_TextLines[LineIndex].Length;

            // Compute centred text position...
            m_TextLineMeshes[LineIndex].text = m_TextLines[LineIndex];
            // The full line is set briefly only to measure its rendered width, then cleared so the
            // reveal starts empty; the left edge goes half that width left of the centre.
            float fWidth = m_TextLineMeshes[LineIndex].renderer.bounds.size.x;
            m_TextLineMeshes[LineIndex].text = string.Empty;
            Transform transTextMesh = m_TextLineMeshes[LineIndex].transform;
            Vector3 vPos = transTextMesh.position;
            vPos.x = vTextCentrePos.x - fWidth * 0.5f;
            vPos.y = fPosY;
            transTextMesh.position = vPos;

            // Shadow meshes are optional...
            if (m_TextLineShadowMeshes[LineIndex] != null)
            {
                transTextMesh = m_TextLineShadowMeshes[LineIndex].transform;
                transTextMesh.position = vPos + m_vShadowOffset;
            }

            fPosY -= m_fLineSpacing;
        }

        m_bRevealingText = true;
        m_CurrentLine = 0;
        m_PrevNumCharsToShow = 0;
        m_fNumCharsToShow = 0.0f;

        // Check language...
        SystemLanguage language = LocalizationSystem.getSingleton.GetLanguage();
        int NumSpeeds = m_RevealSpeedsForLanguage.Length;
        // The first matching language entry wins; otherwise the default rate applies.
        m_fRevealCharsPerSec = m_fRevealCharsPerSecDefault;
        for (int SpeedIndex = 0; SpeedIndex < NumSpeeds; SpeedIndex++)
        {
            if (m_RevealSpeedsForLanguage[SpeedIndex].m_Language == language)
            {
                m_fRevealCharsPerSec = m_RevealSpeedsForLanguage[SpeedIndex].m_fRevealCharsPerSec;
                break;
            }
        }
    }

    private void Update()
    {
        if (m_bRevealingText)
        {
            // The count is fractional and restarts for each line, so slow rates still build up
            // across frames: at 12 chars/sec and 60 fps it gains 0.2 per frame, adding a character
            // every fifth frame.
            m_fNumCharsToShow += Time.deltaTime * m_fRevealCharsPerSec;
            int NumCharsToShow = (int)m_fNumCharsToShow;
            if (NumCharsToShow != m_PrevNumCharsToShow)
            {
                // Clamped to the line length so that a large jump in one frame never counts more
                // than the line holds: length 5, previous 4, new count 7 adds min(7,5)-4 = 1.
                m_TotalCharsShown += Mathf.Min(NumCharsToShow, m_TextLines[m_CurrentLine].Length) - m_PrevNumCharsToShow;
                m_PrevNumCharsToShow = NumCharsToShow;
                int LineLength = m_TextLines[m_CurrentLine].Length;
                if (NumCharsToShow < LineLength)
                {
                    string text = m_TextLines[m_CurrentLine].Remove(NumCharsToShow);
                    m_TextLineMeshes[m_CurrentLine].text = text;

                    // Shadow meshes are optional...
                    if (m_TextLineShadowMeshes[m_CurrentLine] != null)
                    {
                       m_TextLineShadowMeshes[m_CurrentLine].text = text;
                    }
                }
                else
                {
                    m_TextLineMeshes[m_CurrentLine].text = m_TextLines[m_CurrentLine];
  
                    // Shadow meshes are optional...
                    if (m_TextLineShadowMeshes[m_CurrentLine] != null)
                    {
                       m_TextLineShadowMeshes[m_CurrentLine].text = m_TextLines[m_CurrentLine];
                    }
                    m_CurrentLine++;
                    // The per-line counters restart for the next line, and the reveal ends once
                    // the last line within m_NumLines is complete.
                    m_fNumCharsToShow = 0.0f;
                    m_PrevNumCharsToShow = 0;
                    m_bRevealingText = (m_CurrentLine < m_NumLines);
                }
            }
        }
    }
}
