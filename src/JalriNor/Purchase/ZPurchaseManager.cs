using Billing;
using JalriNor.Skeleton;
using UnityEngine;

namespace JalriNor.Purchase
{
	/// <summary>
	/// The game's side of the app store: maps the game's product aliases to the store's product ids
	/// (the app's identifier, a dot, the alias) and reads the store's price of each.
	/// </summary>
	public class ZPurchaseManager : ZNewGlob<ZPurchaseManager>
	{
		/// <summary>
		/// Result codes as the analytics read them; kNone (no error) is a paid purchase.
		/// </summary>
		public static class ResultCode
		{
			public const string kNone = ZPurchaseAnsCode.Success;
		}

		/// <summary>
		/// The store the purchases go to.
		/// </summary>
		public class StoreInfo
		{
			public string storeId { get; private set; }

			public StoreInfo(string storeId)
			{
				this.storeId = storeId;
			}
		}

		private StoreInfo _currentStore;

		public bool isSandBox
		{
			get { return Store.isSandbox; }
		}

		public StoreInfo currentStore
		{
			get { return _currentStore ?? (_currentStore = new StoreInfo(Store.storeId)); }
		}

		public string GetProductIdForAlias(string productAlias)
		{
			return string.Format("{0}.{1}", Application.identifier, productAlias);
		}

		public ZPurchaseProductInfo GetProductInfoForAlias(string productAlias)
		{
			string productId = GetProductIdForAlias(productAlias);
			StoreProduct product = Store.GetProduct(productId);
			if (product == null)
			{
				return new ZPurchaseProductInfo(productAlias, productId, 0, string.Empty, string.Empty);
			}

			return new ZPurchaseProductInfo(productAlias, productId, (double) product.price, product.currencyCode, product.formattedPrice);
		}
	}
}
