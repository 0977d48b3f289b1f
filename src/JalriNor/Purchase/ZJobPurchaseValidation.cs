namespace JalriNor.Purchase
{
	using System.Collections.Generic;

	/// <summary>
	/// Checks one store purchase; answers successful only when the purchase is confirmed.
	/// </summary>
	public abstract class ZJobPurchaseValidation : ZJobSimple<ZAnsSimple>
	{
		protected string _storeId;

		protected string _sku;

		protected string _transactionId;

		protected IDictionary<string, string> _context;

		protected ZJobPurchaseValidation(string storeId, string sku, string transactionId, IDictionary<string, string> context)
		{
			_storeId = storeId;
			_sku = sku;
			_transactionId = transactionId;
			_context = context ?? new Dictionary<string, string>();
		}
	}
}
