using System.Collections;
using System.Collections.Generic;
using JalriNor.Skeleton;
using UnityEngine;

namespace JalriNor.Purchase
{
	/// <summary>
	/// Buys one product, by its alias, from the store through the purchase manager, and answers
	/// with what the store said.
	/// </summary>
	public class ZPurchaseJobBuy : ZJob<ZPurchaseJobBuy.Ans>, ZIPurchaseJob
	{
		public class Ans : ZPurchaseAns
		{
			public Ans(string code, string transactionId = null, Dictionary<string, string> additionalInfo = null)
				: base(code, transactionId, additionalInfo)
			{
			}
		}

		private readonly string _alias;

		public ZPurchaseJobBuy(string alias)
		{
			_alias = alias;
		}

		public ZPurchaseAns purchaseAns
		{
			get { return ans; }
		}

		protected override IEnumerator CoExecute()
		{
			ZPurchaseAns storeAns = null;
			ZNewGlob<ZPurchaseManager>.instance.Purchase(_alias, answer => storeAns = answer);

			yield return new WaitWhile(() => storeAns == null);

			Fetch(new Ans(storeAns.code, storeAns.transactionId, storeAns.additionalInfo));
		}

		protected override Ans CreateForceFetchAns(bool ansCode)
		{
			return new Ans(ansCode ? ZPurchaseAnsCode.Success : ZPurchaseAnsCode.Cancelled);
		}

		protected override void DoForceFetch(Ans forcedAns, ref ZIJob restoringJob)
		{
			StopAllCoroutines();
		}
	}
}
