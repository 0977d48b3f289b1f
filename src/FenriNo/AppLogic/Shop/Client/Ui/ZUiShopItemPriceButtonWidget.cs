using System.Collections.Generic;
using FenriNo.AppLogic.Shop.Client.Job;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using JalriNor;
using UnityEngine;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
	/// <summary>
	/// The buy button of a shop tile. It shows the price in the item's currency (gems or a store
	/// price, the sale price while a sale runs) and buys the item the same way: for gems or
	/// through the store.
	/// </summary>
	public class ZUiShopItemPriceButtonWidget : ZUiInteractableWidget
	{
		[SerializeField]
		private ZButton _button;

		[SerializeField]
		private List<ZUiShopItemPriceWidget> _priceWidgets;

		private ZShopItemSettings _settings;
		private bool _isDiscontActive;

		private void Awake()
		{
			_button.onClickEnd.AddListener(OnClick);
		}

		public void ApplySettings(ZShopItemSettings settings, bool isDiscontActive)
		{
			_settings = settings;
			_isDiscontActive = isDiscontActive;

			foreach (var priceWidget in _priceWidgets)
			{
				bool isItemCurrency = priceWidget.targetType == settings.priceType;
				priceWidget.isVisible = isItemCurrency;
				if (isItemCurrency)
				{
					priceWidget.ApplySettings(settings, isDiscontActive);
				}
			}
		}

		public void OnClick()
		{
			if (_settings == null || !isInteractable)
			{
				return;
			}

			ZIJob job = _settings.priceType == ZShopPriceType.Gem
				? (ZIJob)new ZJobShopBuyForGem(_settings, _isDiscontActive)
				: new ZJobShopBuyForInApp(_settings, _isDiscontActive);
			job.Schedule(null);
		}

		protected override void DoSetInteraction(bool value)
		{
			_button.interactable = value;
		}
	}
}
