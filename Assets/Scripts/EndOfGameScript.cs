/*
 * Shows a full-screen end-of-game panel at the paused frame rate and exposes the player's choice
 * through ButtonSelected, which stays None until a choice is made. Input is ignored for the first
 * second; after that, releasing the left mouse button anywhere selects ReturnToMap.
 */
using UnityEngine;
using System.Xml.Serialization;



public class EndOfGameScript : MonoBehaviour
{
    public enum eAction
    {
        None,
        Buy,
        ReturnToMap
    }

    private eAction m_ButtonSelected;
    public eAction ButtonSelected { get { return m_ButtonSelected; } }

    private float m_fInitialPause;

    public void ShowEndOfGame()
    {
        gameObject.SetActiveRecursively(true);
        m_ButtonSelected = eAction.None;
        Application.targetFrameRate = Settings.PausedTargetFrameRate;

        // Seconds during which clicks are ignored after the panel appears.
        m_fInitialPause = 1.0f;
    }

    void Update()
    {
        if (m_fInitialPause > 0.0f)
        {
            m_fInitialPause -= Time.deltaTime;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            m_ButtonSelected = eAction.ReturnToMap;
        }
    }

    public void HideEndOfGame()
    {
        if (gameObject.active)
        {
            gameObject.SetActiveRecursively(false);
        }
    }

    private void OnBuy()
    {
        m_ButtonSelected = eAction.Buy;
    }

    private void OnReturnToMap()
    {
        m_ButtonSelected = eAction.ReturnToMap;
    }
}
