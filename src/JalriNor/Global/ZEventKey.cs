namespace JalriNor.Global
{
	/// <summary>
	/// Keys of the values the maker library's object events carry (see ZEvent).
	/// </summary>
	public static class ZEventKey
	{
		public const string purchaseProductInfo = "purchase_product_info";
		public const string purchaseAns = "purchase_ans";
	}
}
