/*
 * Buys a gem pack through the store and credits its gems. While the purchase runs, the shop popup
 * is made non-interactive and the activity manager is disabled. On success a message box is shown
 * and waited on before gems and free gems are earned with source shop; a failed purchase shows an
 * error box, and a cancelled one shows nothing. Both are restored on every path, and the answer is
 * true only when the gems were credited.
 */
using System.Collections;
using System.Linq;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.Common.Managers;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups;
using FenriNo.Skeleton.Events;
using FenriNo.Settings.Shop;
using JalriNor;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Purchase;
using JalriNor.Skeleton;

namespace FenriNo.Jobs.Shop
{
    public class ZJobBuyGems : ZNetworkJob<ZAnsSimple>
    {
        private ZShopItemSettings _itemSettings;
        private ZUiShopPopupController _shopPopupCntrl;

        public ZJobBuyGems(ZShopItemSettings itemSettings)
        {
            _itemSettings = itemSettings;
            _needCheckInternet = true;
            _needShowPopup = true;
        }

        private ZUiShopPopupController shopPopupCntrl
        {
            get
            {
                if (_shopPopupCntrl == null)
                {
                    var popup = ZNewGlob<ZUiManager>.instance.allPopups.First(x => x.uiName == ZUiPopupKey.shopPopup);
                    _shopPopupCntrl = popup.GetComponent<ZUiShopPopupController>();
                }
                return _shopPopupCntrl;
            }
        }

        //  ZJobBuyGems
        protected override IEnumerator CoExecute()
        {
            shopPopupCntrl.isInteractable = false;
            var result = false;
            ZNewGlob<ZActivityManager>.instance.Disable();
            var jobBuy = new ZPurchaseJobBuy(_itemSettings.productAlias);
            yield return ScheduleAndWaitJob(jobBuy);

            if (jobBuy.ans.code == ZPurchaseAnsCode.Success)
            {
                // Free gems are added on top, so a pack of 100 with 20 free credits 120.
                var gems = _itemSettings.gems + _itemSettings.freeGems;
                var jobShowMessageBox = new ZJobShowMessageBox(ZLocalization.String("shop_buy_success_text"),
                    ZLocalization.String("shop_buy_success_header"), ZMessageBoxButtons.Ok);
                yield return ScheduleAndWaitJob(jobShowMessageBox);
                var parameters = new System.Collections.Generic.Dictionary<string, object> {{"product_alias", _itemSettings.productAlias}};
                var jobTryEarnGems = new ZJobTryEarnGems(gems, "shop", parameters);
                yield return ScheduleAndWaitJob(jobTryEarnGems);
                // A store success whose gem credit fails still answers false.
                if (jobTryEarnGems.ans.isSuccessful)
                {
                    result = true;
                }
            }
            else if (jobBuy.ans.code != ZPurchaseAnsCode.Cancelled)
            {
                // Reached for any code other than Success and Cancelled, so a cancel returns
                // without a message.
                var jobShowMessageBox = new ZJobShowMessageBox(ZLocalization.String("shop_buy_fail_text"),
                    ZLocalization.String("shop_buy_fail_header"), ZMessageBoxButtons.Ok);
                yield return ScheduleAndWaitJob(jobShowMessageBox);
            }
            ZNewGlob<ZActivityManager>.instance.Enable();
            shopPopupCntrl.isInteractable = true;
            _ans = new ZAnsSimple(result);
        }
    }
}
