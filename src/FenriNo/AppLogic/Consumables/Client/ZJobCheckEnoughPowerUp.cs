/*
 * Checks the owned count of one power-up type against a requested count. On a shortfall it raises
 * an event, shows a popup with the missing count and its price, and answers false once the popup
 * closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Consumables.Client
{
    public class ZJobCheckEnoughPowerUp : ZJob<ZAnsSimple>
    {
        private int _value;
        private ZGpPowerUpType _powerUpType;
        
        public ZJobCheckEnoughPowerUp(ZGpPowerUpType powerUpType, int value)
        {
            _powerUpType = powerUpType;
            _value = value;
        }

        protected override void DoExecute()
        {
            if (_value <= ZNewGlob<ZConsumablesManager>.instance.GetPowerUpCount(_powerUpType))
            {
                Fetch(new ZAnsSimple(true));
                return;
            }

            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            // The owned count is read again here rather than carried over from DoExecute.
            var diff = _value - ZNewGlob<ZConsumablesManager>.instance.GetPowerUpCount(_powerUpType);

            var settings = ZSettingsManager.instance.GetSettings<ZConsumablesGeneralSettings>();
            // Price is the missing count times the unit price for this type from settings. For
            // example, 3 wanted with 1 owned at a unit price of 50 gives 2 × 50 = 100.
            var price = diff * settings.powerUpsPrices[_powerUpType];
            
            ZObjectExtEvent.SendEvent(this, "not_enough_powerup_event", "powerup_type", _powerUpType);
            
            ZNewGlob<ZUiManager>.instance.ShowPopup("not_enough_power_ups_popup", new Dictionary<string, int>()
            {
                {"powerUp", (int)_powerUpType},
                {"count", diff},
                {"price", price}
            });
            // The answer is false whatever the player chooses in the popup.
            yield return new WaitWhile(() => { return ZNewGlob<ZUiManager>.instance.IsPopupShown("not_enough_power_ups_popup"); });

            Fetch(new ZAnsSimple(false));
        }
    }
}
