// Stands in for the platform store's in-app billing (the app store's purchase service). It takes no money:
// every purchase answers unpaid, unless a test sets `paid`, then it answers with a transaction id and a receipt.
// `requests` records the product ids asked for; Clear() puts everything back.
using System;
using System.Collections.Generic;

namespace PlatformBilling
{
	public static class Store
	{
		/// <summary>
		/// Only a test sets this; the game never does.
		/// </summary>
		public static bool paid;

		public static readonly List<string> requests = new List<string>();

		private static int _transactions;

		/// <summary>
		/// Asks the store for the product and calls done with whether it was paid, the transaction id
		/// and the receipt (both null when unpaid).
		/// </summary>
		public static void Buy(string productId, Action<bool, string, string> done)
		{
			requests.Add(productId);
			if (!paid)
			{
				done(false, null, null);
				return;
			}

			_transactions++;
			string transactionId = "transaction_" + _transactions;
			done(true, transactionId, productId + ":" + transactionId);
		}

		public static void Clear()
		{
			paid = false;
			requests.Clear();
			_transactions = 0;
		}
	}
}
