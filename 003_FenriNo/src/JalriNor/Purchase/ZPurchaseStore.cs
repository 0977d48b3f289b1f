namespace JalriNor.Purchase
{
	/// <summary>
	/// The store the game sells through, by the id the purchase checks name it with.
	/// </summary>
	public class ZPurchaseStore
	{
		public string storeId;
	}
}
