/*
 * Buys a chest and then opens it, keeping the shop popup non-interactive throughout. It runs
 * ZJobBuyChest, and only if that succeeds does it hide the shop popup, run ZJobChestOpen and show
 * the shop popup again when a screen is shown. Interactivity is restored on both paths before the
 * answer is fetched.
 */
using System.Collections;
using System.Linq;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.Gameplay.Controller;
using FenriNo.Menu.Popups;
using FenriNo.Skeleton.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Jobs.Shop
{
    public class ZJobBuyAndOpenChest : ZJob<ZAnsSimple>
    {
        private string _chestType;
        private ZUiShopPopupController _shopPopupCntrl;

        public ZJobBuyAndOpenChest(string chestType)
        {
            _chestType = chestType;
        }

        /// <summary>
        /// Looked up once among all popups by the shop key and then cached; First throws if no
        /// popup has that key.
        /// </summary>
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

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        private IEnumerator CoExecute()
        {
            shopPopupCntrl.isInteractable = false;
            var result = false;
            var jobBuyChest = new ZJobBuyChest(_chestType);
            yield return ScheduleAndWaitJob(jobBuyChest);

            if (jobBuyChest.ans.isSuccessful)
            {
                // Hidden before the chest is opened, and shown again below only if a screen is
                // shown.
                ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.shopPopup);
                var jobChestOpen = new ZJobChestOpen(_chestType);
                yield return ScheduleAndWaitJob(jobChestOpen);

                if (ZNewGlob<ZUiManager>.instance.isScreenShown)
                {
                    ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.shopPopup);
                }
            }
            shopPopupCntrl.isInteractable = true;
            Fetch(new ZAnsSimple(result));
        }
    }
}
