using System.Collections.Generic;

namespace JalriNor.Purchase
{
	/// <summary>
	/// What the store answered to a purchase: its code (ZPurchaseAnsCode), the store's transaction
	/// id and what the store handed over with it, e.g. the "receipt". Successful only when paid.
	/// </summary>
	public class ZPurchaseAns : ZAns
	{
		public string code { get; private set; }

		public string transactionId { get; private set; }

		public Dictionary<string, string> additionalInfo { get; private set; }

		public override bool isSuccessful
		{
			get { return code == ZPurchaseAnsCode.Success; }
		}

		public ZPurchaseAns(string code, string transactionId = null, Dictionary<string, string> additionalInfo = null)
		{
			this.code = code;
			this.transactionId = transactionId;
			this.additionalInfo = additionalInfo ?? new Dictionary<string, string>();
		}
	}
}
