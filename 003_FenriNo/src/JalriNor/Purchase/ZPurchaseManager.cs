using System;
using System.Collections.Generic;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace JalriNor.Purchase
{
	/// <summary>
	/// Sells the game's products through the platform store. The products are known by the game's
	/// aliases; the app store config (config/app_store) names the current store, whether it is the
	/// sandbox, and for each alias its id in every store and its price. A purchase goes to the
	/// store, and its answer is sent as the "purchase_made" event with the product and the answer.
	/// </summary>
	public class ZPurchaseManager : ZNewGlob<ZPurchaseManager>
	{
		public const string configName = "app_store";

		/// <summary>
		/// The codes of ZPurchaseAnsCode under the names the analytics compare with; kNone is a
		/// purchase that went through.
		/// </summary>
		public static class ResultCode
		{
			public const string kNone = ZPurchaseAnsCode.Success;
			public const string kCancelled = ZPurchaseAnsCode.Cancelled;
			public const string kFailed = ZPurchaseAnsCode.Failed;
		}

		private ZSection _config;

		private ZSection config
		{
			get
			{
				if (_config == null)
				{
					_config = ZNewGlob<ZConfigManager>.instance.GetConfig(configName);
				}

				return _config;
			}
		}

		public bool isSandBox
		{
			get { return config.GetValue<bool>("sandbox"); }
		}

		public ZPurchaseStore currentStore
		{
			get { return new ZPurchaseStore { storeId = config.GetValue<string>("current_store") }; }
		}

		public string GetProductIdForAlias(string alias)
		{
			return config.GetValue<string>("products", alias, currentStore.storeId);
		}

		public ZPurchaseProductInfo GetProductInfoForAlias(string alias)
		{
			return new ZPurchaseProductInfo
			{
				alias = alias,
				productId = GetProductIdForAlias(alias),
				formattedPrice = config.GetValue<string>("products", alias, "price")
			};
		}

		/// <summary>
		/// Buys the product of the alias from the store and calls done with the store's answer.
		/// </summary>
		public void Purchase(string alias, Action<ZPurchaseAns> done)
		{
			var product = GetProductInfoForAlias(alias);

			PlatformBilling.Store.Buy(product.productId, (paid, transactionId, receipt) =>
			{
				var ans = paid
					? new ZPurchaseAns(ZPurchaseAnsCode.Success, transactionId,
						new Dictionary<string, string> { { "receipt", receipt } })
					: new ZPurchaseAns(ZPurchaseAnsCode.Failed);

				this.SendEvent("purchase_made", "purchase_product_info", product, "purchase_ans", ans);
				done(ans);
			});
		}
	}
}
