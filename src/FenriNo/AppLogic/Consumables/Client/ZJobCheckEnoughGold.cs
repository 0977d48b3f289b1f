/*
 * Answers true when the requested gold amount fits within the current gold value. Otherwise it
 * opens the shop on its gold tab, or switches an already open shop to that tab, and answers false
 * once the player leaves it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Client.Ui;
using FenriNo.AppLogic.Pvp.Client.Ui;
using FenriNo.Menu.Popups;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Consumables.Client
{
    public class ZJobCheckEnoughGold : ZJob<ZAnsSimple>
    {
        private int _value;
        
        public ZJobCheckEnoughGold(int value)
        {
            _value = value;
        }

        protected override void DoExecute()
        {
            // Equal amounts pass; only a real shortfall leads to the shop.
            if (_value <= ZNewGlob<ZConsumablesManager>.instance.goldValue)
            {
                Fetch(new ZAnsSimple(true));
                return;
            }

            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            if (ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.shopPopup))
            {
                var shopPopupController = ZUiWidgetsUtility.GetPopupController<ZUiShopPopupController>(ZUiPopupKey.shopPopup);
                // -1 means no gold tab was selected, and the coroutine then answers without
                // waiting.
                var tabIndex = shopPopupController.SelectTab("gold");
                if (tabIndex != -1)
                {
                    // Polled each frame; it ends on a tab change or when the shop closes.
                    yield return new WaitWhile(() => { return shopPopupController.activeTabIndex == tabIndex && ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.shopPopup); });
                }
            }
            else
            {
                ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.shopPopup, "gold");
                yield return new WaitWhile(() => { return ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.shopPopup); });
            }
            
            Fetch(new ZAnsSimple(false));
        }
    }
}
