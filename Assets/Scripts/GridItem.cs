/// <summary>
/// A fish placed on the grid at the start of a day: trapped beside a rock, or frozen in a sliding ice block
/// </summary>
public class GridItem
{
	public enum eType
	{
		Candidate,
		IceBlockFish,
	}

	public eType Type;

	// cell = GridPosX + (7 - GridPosY) * 8; an ice block with GridPosX outside 0..7 enters from that side
	public int GridPosX;
	/// <summary>
	/// Y counts from the bottom: (3, 0) is cell 59 and (3, 7) is cell 3.
	/// </summary>
	public int GridPosY;

	// the fish's index
	public int Index;

	// seconds before an ice block from off the grid enters
	public float StartTime;
}
