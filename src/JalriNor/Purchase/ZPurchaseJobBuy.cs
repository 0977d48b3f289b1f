using System.Collections.Generic;
using Billing;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace JalriNor.Purchase
{
	/// <summary>
	/// Buys one product, named by its alias, from the app store and answers the store's result.
	/// Every purchase, paid or not, is announced as the ZEvent.purchaseMade object event with the
	/// product and the answer; a paid one is also tracked as the purchase_completed analytics event
	/// with its id, price and currency.
	/// </summary>
	public class ZPurchaseJobBuy : ZJob<ZPurchaseJobBuy.Ans>
	{
		public class Ans : ZPurchaseAns
		{
			public Ans(string code, string transactionId = "", Dictionary<string, string> additionalInfo = null)
				: base(code, transactionId, additionalInfo)
			{
			}
		}

		private string _productAlias;

		public ZPurchaseJobBuy(string productAlias)
		{
			_productAlias = productAlias;
		}

		protected override void DoExecute()
		{
			ZPurchaseProductInfo product = ZNewGlob<ZPurchaseManager>.instance.GetProductInfoForAlias(_productAlias);
			Store.Purchase(product.productId, (result, receipt) => OnPurchased(product, result, receipt));
		}

		protected override Ans CreateForceFetchAns(bool ansCode)
		{
			// An interrupted purchase was not paid, whatever the caller asks.
			return new Ans(ZPurchaseAnsCode.Cancelled);
		}

		private void OnPurchased(ZPurchaseProductInfo product, PurchaseResult result, StoreReceipt receipt)
		{
			Ans purchaseAns;
			if (result == PurchaseResult.Paid && receipt != null)
			{
				purchaseAns = new Ans(ZPurchaseAnsCode.Success, receipt.transactionId, new Dictionary<string, string> { { "receipt", receipt.payload } });
			}
			else
			{
				purchaseAns = new Ans(result == PurchaseResult.Cancelled ? ZPurchaseAnsCode.Cancelled : ZPurchaseAnsCode.Failed);
			}

			this.SendEvent(ZEvent.purchaseMade, ZEventKey.purchaseProductInfo, product, ZEventKey.purchaseAns, purchaseAns);
			if (purchaseAns.isSuccessful)
			{
				ZNewGlob<ZAnalyticsManager>.instance.TrackEvent(ZAnalyticsKey.eventPurchaseCompleted, new Dictionary<string, object>
				{
					{ ZAnalyticsKey.paramProductId, product.productId },
					{ ZAnalyticsKey.paramProductPrice, product.price },
					{ ZAnalyticsKey.paramProductCurrencyCode, product.currencyCode }
				});
			}

			Fetch(purchaseAns);
		}
	}
}
