using UnityEngine;

/// <summary>
/// A bar on the HUD (time and level bars); nothing drives these bars any more
/// </summary>
public class ProgressBar : MonoBehaviour
{
}
