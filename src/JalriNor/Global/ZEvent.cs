namespace JalriNor.Global
{
	/// <summary>
	/// Names of the object events the maker's library sends (see ZObjectExtEvent).
	/// </summary>
	public static class ZEvent
	{
		/// <summary>
		/// A store purchase has ended, paid or not. Its context holds the product under
		/// ZEventKey.purchaseProductInfo and the store's answer under ZEventKey.purchaseAns.
		/// </summary>
		public const string purchaseMade = "purchase_made";
	}
}
