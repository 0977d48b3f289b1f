/*
 * A shop entry that, when shown, looks up its item in ZShopSettings by _productAlias. It fills the
 * price, gem count, free-gems line and label from that item and keeps the item for the buy click.
 * OnItemClick passes the stored item to a new ZJobBuyGems and runs a coroutine that waits for the
 * job. If no item matches on show, nothing is filled and the stored item keeps its earlier value
 * (null before any match), which the job then receives.
 */
namespace FenriNo.Menu.Widgets.Shop
{
	using UnityEngine;
	using UnityEngine.UI;
	using System;
	using System.Collections;
	using JalriNor;
	using JalriNor.Global;
	using JalriNor.Localization;
	using System.Collections.Generic;
	using JalriNor.Skeleton;
	using JalriNor.Purchase;
	using Settings.Store;
	using ZSettingsManager = FenriNo.AppLogic.Settings.Common.ZSettingsManager;
	using Settings.Shop;
	using FenriNo.Jobs.Shop;
	using Utils;
	
	public class ZUiShopItemWidget : ZUiInteractableWidget
	{
		/// <summary>
		/// Key used for both the shop settings lookup and the purchase manager price lookup, so
		/// both must know this alias.
		/// </summary>
		[SerializeField] private string _productAlias;
		[SerializeField] private VerticalLayoutGroup _layoutGroup;
		[SerializeField] private Text _gemsCountText;
		[SerializeField] private Text _priceText;
		[SerializeField] private Text _freeGemsText;
		[SerializeField] private GameObject _labelContent;
		[SerializeField] private Text _labelText;
		[SerializeField] private ZButton[] _buttons;

		private ZShopItemSettings _shopItemSettings;

		public string productAlias { get { return _productAlias; } }

		protected override void DoWillShow(object context)
		{
			var shopSettings = ZSettingsManager.instance.GetSettings<ZShopSettings>();

			// Find returns the first match, so if two items share an alias the earlier one wins.
			var shopItemSettings = shopSettings.items.Find(x => x.productAlias == _productAlias);

			if(shopItemSettings != null)
			{
				this.ApplySettings(shopItemSettings);
			}
		}

		protected override void DoSetInteraction (bool value)
		{
			Array.ForEach(_buttons, x => x.interactable = value);
		}

		public void OnItemClick()
		{
			var jobBuyGems = new ZJobBuyGems(_shopItemSettings);

			StartCoroutine(this.CoWaitJob(jobBuyGems));
		}

		private void ApplySettings(ZShopItemSettings shopItemSettings)
		{
			_shopItemSettings = shopItemSettings;

			var purchaseProductInfo = ZNewGlob<ZPurchaseManager>.instance.GetProductInfoForAlias(_productAlias);

			_priceText.text = purchaseProductInfo.formattedPrice;

			_gemsCountText.text = FenriNo.Menu.Utils.ZMenuUtils.GetString(_shopItemSettings.gems);

			_freeGemsText.gameObject.SetActive(_shopItemSettings.freeGems > 0);
			_freeGemsText.text = string.Format(ZLocalization.String(ZShopTextKeys.extraGemsNumberText), FenriNo.Menu.Utils.ZMenuUtils.GetString(_shopItemSettings.freeGems));

			_labelContent.SetActive(_shopItemSettings.isBestDeal || _shopItemSettings.isMostPopular);

			if(_shopItemSettings.isMostPopular)
			{
				_labelText.text = ZLocalization.String(ZShopTextKeys.shopPopupMostPopularText);
			}

			// This is checked after most popular, so when both flags are set the best deal text is
			// the one shown.
			if(_shopItemSettings.isBestDeal)
			{
				_labelText.text = ZLocalization.String(ZShopTextKeys.shopPopupBestDealText);
			}

			_layoutGroup.SetLayoutVertical();
		}

		private IEnumerator CoWaitJob(ZJobBuyGems jobBuyGems)
		{
			yield return this.ScheduleAndWaitJob(jobBuyGems);
		}
	}
}
