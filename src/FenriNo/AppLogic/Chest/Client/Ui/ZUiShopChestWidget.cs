/*
 * A shop widget for one chest type, set in the inspector: before it shows, it reads that chest's
 * gem price from the unlocking settings and, for two types, swaps in a localized name. Clicking it
 * schedules a job that buys and opens a chest of the same type, and a change in interaction
 * switches all its buttons at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.Jobs.Shop;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Settings.Store;
using JalriNor;
using JalriNor.Localization;
using ZSettingsManager = FenriNo.AppLogic.Settings.Common.ZSettingsManager;

namespace FenriNo.AppLogic.Chest.Client.Ui
{
    public class ZUiShopChestWidget : ZUiInteractableWidget
    {
        public string chestType => _chestType;
        /// <summary>
        /// The attribute ties this serialized string to ZChestType; the same string keys the
        /// settings lookup and the purchase job.
        /// </summary>
        [ZAttStringEnum(typeof(ZChestType))]
        [SerializeField] private string _chestType;

        [SerializeField] private Text _gemsText;

        [SerializeField] private Text _chestNameText;

        [SerializeField] private ZButton[] _buttons;

        protected override void DoWillShow(object context)
        {
            var chestSettings = ZSettingsManager
                .instance
                .GetSettings<ZChestUnlockingHolderSettings>();
            // The chest type must have an entry in the unlocking settings, or the lookup throws.
            var unlockingSettings = chestSettings.chestSettingsDict[_chestType];

            _gemsText.text = ZMenuUtils.GetString(unlockingSettings.gems);

            // The name text is optional; without it, only the price is set.
            if(_chestNameText != null)
            {
                // Only mystic and legendary override the name; other types keep the text set in
                // the scene.
                if (_chestType == "mystic")
                {
                    _chestNameText.text = ZLocalization.String("shop_popup_mythical_chest_text");
                }
                else if (_chestType == "legendary")
                {
                    _chestNameText.text = ZLocalization.String("shop_popup_epic_chest_text");
                }
            }
        }

        protected override void DoSetInteraction(bool value)
        {
            // Every button gets the same state; an unassigned array makes ForEach throw.
            Array.ForEach(_buttons, x => x.interactable = value);
        }

        public void OnChestClicked()
        {
            // Each click creates and schedules a separate job for this widget's chest type.
            var job = new ZJobBuyAndOpenChest(_chestType);
            job.Schedule();
        }

    }
}
