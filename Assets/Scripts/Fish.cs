/// <summary>
/// A kind of fish: its gem type and what one is worth
/// </summary>
public class Fish
{
	/// <summary>
	/// The gem type of this kind; FishingTrip.Fish is indexed by it.
	/// </summary>
	public int Index;
	public int Worth;
}
