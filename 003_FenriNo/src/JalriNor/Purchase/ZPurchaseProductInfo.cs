namespace JalriNor.Purchase
{
	/// <summary>
	/// A product of the store: the game's alias for it, its id in the current store and its price
	/// as the store shows it.
	/// </summary>
	public class ZPurchaseProductInfo
	{
		public string alias;
		public string productId;
		public string formattedPrice;
	}
}
