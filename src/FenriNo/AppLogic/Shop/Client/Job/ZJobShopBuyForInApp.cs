/*
 * Buys a shop item through a store purchase, using the price value as the product id. While the
 * purchase runs, the shop popup is made non-interactive, the activity manager is disabled and the
 * request-executing checker is started. All three are restored at the end in reverse order.
 */
using System.Collections;
using FenriNo.AppLogic.Network.Client.Ui;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.Common.Managers;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Popups;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Purchase;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Shop.Client.Job
{
	public class ZJobShopBuyForInApp : ZJobShopBuy
	{
		public ZJobShopBuyForInApp(ZShopItemSettings settings, bool isDiscontActive)
			: base(settings, isDiscontActive)
		{
		}

		protected override IEnumerator CoExecute()
		{
			ZUiWidgetsUtility.GetPopupController<ZUiShopPopupController>(ZUiPopupKey.shopPopup)
					.isInteractable = false;

			ZNewGlob<ZActivityManager>.instance.Disable();
			ZNewGlob<ZUiRequestExecutingChecker>.instance.StartExecuting();
			string productId = _isDiscontActive ? _settings.discontPriceValue : _settings.normalPriceValue;
			ZPurchaseJobBuy jobBuy = new ZPurchaseJobBuy(productId);
			yield return ScheduleAndWaitJob(jobBuy);
			// The result stays false unless the purchase code is ok and the reward enrollment job
			// also succeeds.
			_result = false;
			if (jobBuy.ans.code == "ok")
			{
				ZJobShowMessageBox showMessageBox = new ZJobShowMessageBox("shop_buy_success_text", "shop_buy_success_header", ZMessageBoxButtons.Ok);
				yield return ScheduleAndWaitJob(showMessageBox);
				ZIJob rewardEnrollJob = _getRewardEnrollJob[_settings.reward.GetType()](_settings);
				yield return ScheduleAndWaitJob(rewardEnrollJob);
				if (rewardEnrollJob.isSuccessful)
				{
					_result = true;
				}
			}
			else if (jobBuy.ans.code != "cancelled")
			{
				// A cancelled purchase shows no message; any other code that is not ok shows this
				// failure box.
				ZJobShowMessageBox showMessageBox = new ZJobShowMessageBox("shop_buy_fail_text", "shop_buy_fail_header", ZMessageBoxButtons.Ok);
				yield return ScheduleAndWaitJob(showMessageBox);
			}

			ZNewGlob<ZUiRequestExecutingChecker>.instance.FinishExecuting();
			ZNewGlob<ZActivityManager>.instance.Enable();

			ZUiWidgetsUtility.GetPopupController<ZUiShopPopupController>(ZUiPopupKey.shopPopup)
					.isInteractable = true;
		}
	}
}
