/*
 * Decides whether enough chips exist to upgrade the given object type and answers the job with a
 * simple yes or no. DoExecute reads the chip count from the consumables manager and the required
 * and available counts from the upgrades manager. When the requirement is met it answers true at
 * once. Otherwise CoExecute plays a sound, shows a shortfall popup, opens the shop on its chip tab
 * if the player asks for it, and answers false once the popups close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Common.Managers;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using Object = UnityEngine.Object;

namespace FenriNo.AppLogic.Consumables.Client
{
    public class ZJobCheckEnoughChips : ZJob<ZAnsSimple>
    {
        private string _targetObjectType;
        private int _chipsToUpgrade;
        private int _currentChips;

        public ZJobCheckEnoughChips(string targetObjectType)
        {
            _targetObjectType = targetObjectType;
        }

        protected override void DoExecute()
        {
            // Kept only to work out the shortfall shown in the popup; the decision itself uses the
            // upgrade progress read next.
            _currentChips = ZNewGlob<ZConsumablesManager>.instance.GetChipsCount(_targetObjectType);
            var upgradeChipProgress = ZNewGlob<ZUpgradesManager>.instance.GetUpgradeChipProgress(_targetObjectType);
            _chipsToUpgrade = upgradeChipProgress.requiredChips;
            
            // Only a strict shortfall starts the popup flow, so equal counts count as enough.
            if (upgradeChipProgress.requiredChips > upgradeChipProgress.availableChips)
            {
                StartCoroutine(CoExecute());
                return;
            }
            
            Fetch(new ZAnsSimple(true));
        }

        private IEnumerator CoExecute()
        {
            ZNewGlob<ZSfxManager>.instance.Play("no_resources");

            var args = new Dictionary<string, object>
            {
                ["chips_type"] = _targetObjectType,
                ["chips_number"] = _chipsToUpgrade - _currentChips  
            };
            
            var popup = ZNewGlob<ZUiManager>.instance.ShowPopup("not_enough_chips_popup", args, null, false);
            var popupController = popup.GetComponent<ZUiNotEnoughChipsPopupController>();

            // Polled each frame until the popup closes; dialogResult is read only after that.
            yield return new WaitWhile(() => { return ZNewGlob<ZUiManager>.instance.IsPopupShown("not_enough_chips_popup"); });

            if (popupController.dialogResult == ZUiNotEnoughChipsPopupController.DialogResult.Store)
            {
                ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.shopPopup, "chip");
                yield return new WaitWhile(() => { return ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.shopPopup); });
            }

            // The answer is false even after a visit to the shop.
            Fetch(new ZAnsSimple(false));
        }
    }
}
