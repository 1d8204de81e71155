/*
 * Abstract scene component whose subclasses define what entering and leaving do.
 */
using UnityEngine;

abstract public class Scene : MonoBehaviour
{
    public string SceneName;
    public bool DestroySceneOnLeave;
    public bool ActivateAndDeactivate;

    abstract public void EnterScene();
    abstract public void LeaveScene();
}
