/*
 * Renders one shop item tile (icon, reward count, price button, discount badge and label) and
 * keeps its discount state in step with the shop's current sale. ApplySettings fills every child
 * widget for a new item. While the tile is visible, a coroutine hosted on ZShopManager checks
 * every 0.25 seconds whether the item is in the active sale. A change of discount state reapplies
 * the price button and discount badge through the isDiscontActive setter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
    public class ZUiShopItemWidget : ZUiInteractableWidget
    {
        #region Fields

        [SerializeField] private GameObject _content;

        [SerializeField] private GameObject _iconParent;

        [SerializeField] private GameObject _labelContent;
        [SerializeField] private Text _labelText;

        [SerializeField] private ZUiShopItemDiscontWidget _itemDiscontWidget;

        [SerializeField] private ZUiShopItemRewardCountWidget _itemRewardCountWidget;

        [SerializeField] private ZUiShopItemPriceButtonWidget _buttonWidget;


        private ZUiShopItemIconWidget _iconWidget;

        private ZShopItemSettings _settings;

        private bool _isDiscontActive;
        private bool _isShowing;

        private Coroutine _syncCoroutine;
        #endregion

        #region Properties

        public ZShopItemSettings settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// The tile's content object, where the consumables fly from or to.
        /// </summary>
        public GameObject content
        {
            get { return _content; }
        }

        public bool isDiscontActive
        {
            get
            {
                return _isDiscontActive;
            }

            private set
            {
                // Only a real change refreshes the children, so the 0.25-second poll does no work
                // while the sale state holds.
                if (_isDiscontActive != value)
                {
                    _isDiscontActive = value;
                    _buttonWidget.ApplySettings(_settings, isDiscontActive);
                    // Zero is passed to clear the badge when no discount applies.
                    _itemDiscontWidget.ApplySettings(isDiscontActive ? _settings.discont : (0.0f));
                }
            }
        }
        #endregion

        #region Methods

        protected override void DoSetInteraction(bool value)
        {
            _buttonWidget.isInteractable = value;
        }

        protected override void DoSetVisibility(bool value)
        {
            var wasShowing = _isShowing;
            _isShowing = value;

            // Only the hidden-to-shown edge starts polling, so repeated show calls do not start a
            // second coroutine.
            if (!wasShowing && value)
            {
                _syncCoroutine = ZNewGlob<ZShopManager>.instance.StartCoroutine(CoSync());
            }

            if(wasShowing && !value && _syncCoroutine != null)
            {
                // The coroutine was started on ZShopManager, so it has to be stopped through the
                // same instance.
                ZNewGlob<ZShopManager>.instance.StopCoroutine(_syncCoroutine);
                _syncCoroutine = null;
            }
        }

        public void ApplySettings(ZShopItemSettings shopItemSettings)
        {
            // The previous item's icon goes back to the factory before a new one is spawned, so a
            // tile reused for another item does not stack icons.
            if (_settings != null && _iconWidget != null)
            {
                ZNewGlob<ZUiShopItemIconFactory>.instance.Despawn(_iconWidget);
            }

            _settings = shopItemSettings;
            CheckDiscont();

            // Reapplied here even though the setter may just have done so. The setter skips the
            // refresh when the flag is unchanged, which would leave the children showing the
            // previous item.
            _buttonWidget.ApplySettings(_settings, isDiscontActive);

            _itemRewardCountWidget.ApplySettings(_settings.reward);
            _itemDiscontWidget.ApplySettings(isDiscontActive ? _settings.discont : (0.0f));

            _iconWidget = ZNewGlob<ZUiShopItemIconFactory>.instance.Spawn(_settings, Vector3.zero, Quaternion.identity, _iconParent.transform);

            _labelContent.SetActive(_settings.isBestDeal || _settings.isMostPopular);

            if (_settings.isMostPopular)
            {
                _labelText.text = ZLocalization.String("shop_popup_most_popular_text");
            }

            // Checked last, so an item marked both best deal and most popular shows the best-deal
            // text.
            if (_settings.isBestDeal)
            {
                _labelText.text = ZLocalization.String("shop_popup_best_deal_text");
            }
        }

        private IEnumerator CoSync()
        {
            while (_isShowing)
            {
                CheckDiscont();
                yield return new WaitForSeconds(0.25f);
            }
        }

        /// <summary>
        /// Reads _settings.id, so ApplySettings must run before the first check. The item counts as
        /// discounted only when a sale is running and its item list holds this id.
        /// </summary>
        private void CheckDiscont()
        {
            var currentSalesSettings = ZNewGlob<ZShopManager>.instance.currentSalesSettings;
            isDiscontActive = currentSalesSettings != null && currentSalesSettings.shopItems.Contains(_settings.id);
        }
        #endregion
    }
}
