/// <summary>
/// Reasons a game ends: Mines, TimeUp, Complete, or None.
/// </summary>
public enum GameOverReason
{
	None,
	Mines,
	TimeUp,
	Complete
};
