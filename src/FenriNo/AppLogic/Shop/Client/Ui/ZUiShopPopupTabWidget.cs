/*
 * One tab of the shop popup: it spawns an item tile for each table entry whose tab matches its
 * index, lays the tiles out two per shelf, and gates them behind a minimum player level. When the
 * tab is shown below that level, the tiles stay hidden and the disabled content appears instead.
 * DoInit feeds the required level into the disabled text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.Menu.Widgets;
using JalriNor.Localization;
using JalriNor.Skeleton;
using Object = UnityEngine.Object;

namespace FenriNo.AppLogic.Shop.Client.Ui
{
    public class ZUiShopPopupTabWidget : ZUiInteractableWidget
    {
        #region Constants

        /// <summary>
        /// Item i goes to shelf i / 2, so items 0 and 1 share shelf 0, items 2 and 3 use shelf 1,
        /// and item 4 starts shelf 2.
        /// </summary>
        private const int _itemsPerShelf = 2;
        #endregion

        #region Fields

        [SerializeField] private GameObject _disabledContent;
        [SerializeField] private Localize _disabledTextLocalize;

        private Text _disabledText;

        [SerializeField] private int _index;

        [SerializeField] private int _minUserLevel = 1;

        [SerializeField] private List<HorizontalLayoutGroup> _shelfs;

        private List<ZUiShopItemWidget> _widgets = new List<ZUiShopItemWidget>();
        #endregion

        #region Properties

        public int index
        {
            get { return _index; }
        }

        /// <summary>
        /// Returns the live list, which ApplySettings clears and refills.
        /// </summary>
        public List<ZUiShopItemWidget> widgets
        {
            get { return _widgets; }
        }
        #endregion

        #region Methods

        protected override void DoSetInteraction(bool value)
        {
            Array.ForEach(_widgets.ToArray(), (widget) =>
            {
                widget.isInteractable = value;
            });
        }

        protected override void DoSetVisibility(bool value)
        {
            Array.ForEach(_widgets.ToArray(), (widget) =>
            {
                // The level is read on every visibility change, so a tab shown again after a
                // level-up reveals its tiles.
                widget.isVisible = value && ZNewGlob<ZProgressManager>.instance.currentLevel >= _minUserLevel;
            });

	        if ( _disabledContent != null )
				_disabledContent.SetActive(value && ZNewGlob<ZProgressManager>.instance.currentLevel < _minUserLevel);
        }

        protected override void DoInit()
        {
            if (_disabledTextLocalize != null)
            {
                _disabledTextLocalize.GetComponent<ZLocalizationParams>().SetValue("shop_unlock_level", _minUserLevel.ToString());
            }
        }

        public void ApplySettings(ZShopItemTableSettings tableSettings)
        {
            // Old tiles go back to the factory first, so applying a table again replaces tiles
            // rather than adding to them.
            if (_widgets.Count > 0)
            {
                Array.ForEach(_widgets.ToArray(), (widget) =>
                {
                    ZNewGlob<ZUiShopItemFactory>.instance.Despawn(widget);
                });

                _widgets.Clear();
            }

            var settingses = tableSettings.items.FindAll(x => x.tab == _index);
            for (int i = 0; i < settingses.Count; ++i)
            {
                var settings = settingses[i];
                var shelfIndex = (int)(i/(float)_itemsPerShelf);

                // More matching items than twice the shelf count makes this index out of range and
                // throws.
                var shelf = _shelfs[shelfIndex];
                var shopItemWidget = ZNewGlob<ZUiShopItemFactory>.instance.Spawn(settings, shelf.transform);
                _widgets.Add(shopItemWidget);
            }
        }

        public IEnumerable<ZUiShopItemWidget> GetShopItemWidgets()
        {
            return _widgets;
        }

        public ZUiShopItemWidget GetShopItemWidget(Func<ZUiShopItemWidget, bool> func)
        {
            return _widgets.FirstOrDefault(func);
        }
        #endregion
    }
}
