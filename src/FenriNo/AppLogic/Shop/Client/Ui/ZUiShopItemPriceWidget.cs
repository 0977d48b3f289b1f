/*
 * Shows a shop item's current price and, during a discount, the normal price as the old price. The
 * text comes from a formatter chosen by the item's priceType. In-app items look up the store's
 * formatted price by product alias, and gem items format the integer amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Purchase;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
    public class ZUiShopItemPriceWidget : ZUiBaseWidget
    {
        #region Static members

        private static Dictionary<ZShopPriceType, Func<ZShopItemSettings, bool, string>> _getPriceMethods =
            new Dictionary<ZShopPriceType, Func<ZShopItemSettings, bool, string>>
        {
            {ZShopPriceType.InApp, GetInAppPrice},
            {ZShopPriceType.Gem, GetGemPrice},
        };

        private static string GetInAppPrice(ZShopItemSettings shopItemSettings, bool isDiscontActive)
        {
            var purchaseManager = ZNewGlob<ZPurchaseManager>.instance;
            // The chosen price value is used as the product alias, so the discount price and the
            // normal price are separate store products.
            return purchaseManager.GetProductInfoForAlias(isDiscontActive ? shopItemSettings.discontPriceValue : shopItemSettings.normalPriceValue).formattedPrice;
        }

        private static string GetGemPrice(ZShopItemSettings shopItemSettings, bool isDiscontActive)
        {
            // The price value must be an integer string here; any other text makes int.Parse
            // throw.
            return ZMenuUtils.GetString(int.Parse(isDiscontActive ? shopItemSettings.discontPriceValue : shopItemSettings.normalPriceValue));
        }
        #endregion

        #region Fields

        [SerializeField] private ZShopPriceType _targetType;

        [SerializeField] private GameObject _oldPriceContent;
        [SerializeField] private Text _oldPriceText;

        [SerializeField] private GameObject _currentPriceContent;
        [SerializeField] private Text _currentPriceText;

        #endregion

        #region Properties

        public ZShopPriceType targetType
        {
            get { return _targetType; }
        }

        #endregion

        #region Methods

        public void ApplySettings(ZShopItemSettings shopItemSettings, bool isDiscontActive = false)
        {
            _currentPriceContent.SetActive(true);
            _oldPriceContent.SetActive(isDiscontActive);
            // A price type missing from the table throws KeyNotFoundException. The old price
            // always uses the normal value and is only shown when a discount is active.
            _currentPriceText.text = _getPriceMethods[shopItemSettings.priceType](shopItemSettings, isDiscontActive);
            _oldPriceText.text = _getPriceMethods[shopItemSettings.priceType](shopItemSettings, false);
        }

        #endregion
    }
}
