using UnityEngine;

/// <summary>
/// The "$N" popup where a catch scored: an AnimatedInfo that fades in where the fish was,
/// floats up and fades out, and then removes itself (one is made per catch).
/// </summary>
public class ScoreItemScript : AnimatedInfo
{
	public TextMesh textMesh;

	public void setPosition(Vector3 pos, float fRise)
	{
		startPos = pos;
		endPos = pos + Vector3.up * fRise;

		// The popup only starts its spawn when the object is active.
		if (gameObject.active)
		{
			ChangeState(Spawn);
		}
	}

	private void OnDisable()
	{
		// Disabling ends the popup for good, because it destroys itself.
		Destroy(gameObject);
	}
}
