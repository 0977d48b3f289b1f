using System.Collections.Generic;

namespace JalriNor.Purchase
{
	/// <summary>
	/// The answer of a store purchase: its code (see ZPurchaseAnsCode), and for a paid purchase the
	/// store's transaction id and what else the store handed over, such as the "receipt".
	/// </summary>
	public class ZPurchaseAns : ZAns
	{
		public string code { get; private set; }

		public string transactionId { get; private set; }

		public Dictionary<string, string> additionalInfo { get; private set; }

		public ZPurchaseAns(string code, string transactionId = "", Dictionary<string, string> additionalInfo = null)
		{
			this.code = code;
			this.transactionId = transactionId ?? string.Empty;
			this.additionalInfo = additionalInfo ?? new Dictionary<string, string>();
		}

		public override bool isSuccessful
		{
			get { return code == ZPurchaseAnsCode.Success; }
		}
	}
}
