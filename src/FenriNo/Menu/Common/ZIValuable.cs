namespace FenriNo.Menu.Common
{
	/// <summary>
	/// A widget showing an amount (gold, gems, an orb's value).
	/// </summary>
	public interface ZIValuable
	{
		float value { get; }
	}
}
