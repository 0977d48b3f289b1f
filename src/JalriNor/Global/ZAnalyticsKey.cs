namespace JalriNor.Global
{
	/// <summary>
	/// Parameter names of the analytics events the maker's library sends itself; the services read
	/// them back by these names.
	/// </summary>
	public static class ZAnalyticsKey
	{
		/// <summary>
		/// Sent when a store purchase is paid, with the product id, price (a double) and currency.
		/// </summary>
		public const string eventPurchaseCompleted = "purchase_completed";

		public const string paramProductId = "product_id";
		public const string paramProductPrice = "product_price";
		public const string paramProductCurrencyCode = "product_currency_code";
	}
}
