/*
 * Answers true when the requested gem amount fits within the current gems value. Otherwise it
 * raises a not-enough-gems event, sends the player to the shop's gem tab, and answers false once
 * they leave it.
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
    public class ZJobCheckEnoughGems : ZJob<ZAnsSimple>
    {
        private int _value;
        
        public ZJobCheckEnoughGems(int value)
        {
            _value = value;
        }

        protected override void DoExecute()
        {
            // Equal amounts pass; the shop flow starts only when the request exceeds the balance.
            if (_value <= ZNewGlob<ZConsumablesManager>.instance.gemsValue)
            {
                Fetch(new ZAnsSimple(true));
                return;
            }
            
            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            ZObjectExtEvent.SendEvent(this, "not_enough_gems");

            if (ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.shopPopup))
            {
                var shopPopupController = ZUiWidgetsUtility.GetPopupController<ZUiShopPopupController>(ZUiPopupKey.shopPopup);
                // A shop that is already open is reused by switching its tab; -1 means no gem tab
                // was selected, so there is no wait.
                var tabIndex = shopPopupController.SelectTab("gem");
                if (tabIndex != -1)
                {
                    // Stops waiting when the player moves to another tab or the shop closes.
                    yield return new WaitWhile(() => { return shopPopupController.activeTabIndex == tabIndex && ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.shopPopup); });
                }
            }
            else
            {
                ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.shopPopup, "gem");
                yield return new WaitWhile(() => { return ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.shopPopup); });
            }

            // False even after a purchase.
            Fetch(new ZAnsSimple(false));
        }
    }
}
