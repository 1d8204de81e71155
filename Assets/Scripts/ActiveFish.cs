/// <summary>
/// A kind of fish in play on a day, and how many to catch (0 = in play, not to catch)
/// </summary>
public class ActiveFish
{
	/// <summary>
	/// Fish.Index picks the gem and the UV cell when the catch card is shown.
	/// </summary>
	public Fish Fish;
	public int Quantity;
}
