namespace JalriNor.Purchase
{
	/// <summary>
	/// A product of the store as the game shows and reports it. A product the store does not list
	/// has no price: price 0 and an empty formattedPrice and currencyCode.
	/// </summary>
	public class ZPurchaseProductInfo
	{
		public string productAlias { get; private set; }

		public string productId { get; private set; }

		public double price { get; private set; }

		public string currencyCode { get; private set; }

		public string formattedPrice { get; private set; }

		public ZPurchaseProductInfo(string productAlias, string productId, double price, string currencyCode, string formattedPrice)
		{
			this.productAlias = productAlias;
			this.productId = productId;
			this.price = price;
			this.currencyCode = currencyCode ?? string.Empty;
			this.formattedPrice = formattedPrice ?? string.Empty;
		}
	}
}
