namespace JalriNor.Purchase
{
	using System.Collections.Generic;

	/// <summary>
	/// A way to check a store purchase: names the stores it can check and makes the job that checks
	/// one purchase.
	/// </summary>
	public abstract class ZPurchaseValidationService
	{
		public abstract IEnumerable<string> supportedStores { get; }

		/// <summary>
		/// context carries what the store handed over with the purchase, e.g. its "receipt".
		/// </summary>
		public abstract ZJobPurchaseValidation GetJob(string storeId, string sku, string transactionId, IDictionary<string, string> context);
	}
}
