/*
 * Shows a blocking end panel at the paused frame rate with a ReturnToMap choice, read through
 * ButtonSelected, plus a handler that opens an external page through MainMenu. The choice resets
 * to None each time the panel is shown.
 */
using UnityEngine;
using System.Xml.Serialization;

public class GameUnlicensedScript : MonoBehaviour
{
    public enum eAction
    {
        None,
        ReturnToMap
    }

    private eAction m_ButtonSelected;
    public eAction ButtonSelected { get { return m_ButtonSelected; } }

    public void ShowEndOfGame()
    {
        gameObject.SetActiveRecursively(true);
        m_ButtonSelected = eAction.None;
        Application.targetFrameRate = Settings.PausedTargetFrameRate;
    }


    public void HideEndOfGame()
    {
        if (gameObject.active)
        {
            gameObject.SetActiveRecursively(false);
        }
    }

    private void OnFacebook()
    {
        MainMenu.OpenFacebookURL();
    }

    private void OnReturnToMap()
    {
        m_ButtonSelected = eAction.ReturnToMap;
    }
}
