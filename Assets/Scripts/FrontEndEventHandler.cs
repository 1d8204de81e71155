using UnityEngine;

[System.Serializable]
public class FrontEndEventHandler : ScriptableObject
{
	/// <summary>
	/// Unity stores eventId as its integer value, so add new events only at the end.
	/// </summary>
	public enum ItemEvent
	{
		Enter,
		Over,
		Exit,
		Down,
		Drag,
		Up
	}
	
	public ItemEvent eventId;
	
	public string Function = string.Empty; // default to empty function name
	
	public FrontEndEventHandler()
	{
		// intentionally empty
	}
}
