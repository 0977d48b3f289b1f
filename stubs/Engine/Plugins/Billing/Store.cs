// Stand-in for the app store's billing plug-in. Nothing is charged and no store is reached: the store knows only
// the products a test has put into StoreStandIn's catalog, and every purchase answers unpaid unless a test has
// called StoreStandIn.PayNext() for it. No start, setting or other call makes a purchase answer paid.
using System;

namespace Billing
{
	public enum PurchaseResult
	{
		Paid,
		Cancelled,
		Unpaid,
	}

	/// <summary>
	/// A product as the store lists it: its id, price, currency and the price as shown to the
	/// player.
	/// </summary>
	public class StoreProduct
	{
		public readonly string productId;
		public readonly decimal price;
		public readonly string currencyCode;

		public StoreProduct(string productId, decimal price, string currencyCode)
		{
			this.productId = productId;
			this.price = price;
			this.currencyCode = currencyCode;
		}

		public string formattedPrice
		{
			get { return string.Format("{0} {1:0.00}", currencyCode, price); }
		}
	}

	/// <summary>
	/// What the store hands back with a paid purchase.
	/// </summary>
	public class StoreReceipt
	{
		public readonly string productId;
		public readonly string transactionId;
		public readonly string payload;

		public StoreReceipt(string productId, string transactionId, string payload)
		{
			this.productId = productId;
			this.transactionId = transactionId;
			this.payload = payload;
		}
	}

	public static class Store
	{
		public const string storeId = "stand_in_store";

		/// <summary>
		/// The stand-in never charges, so it always counts as a test store.
		/// </summary>
		public static bool isSandbox
		{
			get { return true; }
		}

		/// <summary>
		/// The product the catalog lists under productId, or null.
		/// </summary>
		public static StoreProduct GetProduct(string productId)
		{
			StoreProduct product;
			return productId != null && StoreStandIn.catalog.TryGetValue(productId, out product) ? product : null;
		}

		/// <summary>
		/// Asks to buy productId and reports the result, with a receipt only when paid. Every
		/// request is recorded.
		/// </summary>
		public static void Purchase(string productId, Action<PurchaseResult, StoreReceipt> onDone)
		{
			StoreStandIn.requests.Add(productId);
			if (StoreStandIn.paysNext && GetProduct(productId) != null)
			{
				StoreStandIn.paysNext = false;
				string transactionId = "stand-in-" + StoreStandIn.requests.Count;
				onDone?.Invoke(PurchaseResult.Paid, new StoreReceipt(productId, transactionId, transactionId + ":" + productId));
				return;
			}

			onDone?.Invoke(PurchaseResult.Unpaid, null);
		}
	}
}
