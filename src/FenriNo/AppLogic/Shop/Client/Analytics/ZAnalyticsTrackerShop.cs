/*
 * Turns shop-related events into analytics. DoBegin subscribes five handlers and DoEnd removes the
 * same five, so the two lists must stay in step. Item purchases, opening the shop popup, tab
 * clicks and shop button clicks become TrackEvent calls. A successful store purchase is not
 * tracked directly; it publishes a profile command with the product id.
 */
using FenriNo.AppLogic.Analytics.Common.Profile;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.Common.Messaging;
using JalriNor.Global;
using JalriNor.Purchase;

namespace FenriNo.AppLogic.Shop.Client.Analytics
{
	public class ZAnalyticsTrackerShop : ZAnalyticsTrackerT<ZAnalyticsEventShop>
	{
		#region Protected Methods

		protected override void DoBegin()
		{
			this.SubscribeEvent("item_purchased", OnShopItemPurchased);
			this.SubscribeEvent(ZEvent.purchaseMade, OnPurchaseMade);
			this.SubscribeEvent("popup_did_show", OnPopupDidShow);
			this.SubscribeEvent("shop_tab_button_clicked", OnShopTabButtonClicked);
			this.SubscribeEvent("shop_button_clicked", OnShopButtonClicked);
		}

		protected override void DoEnd()
		{
			this.TryUnsubscribeEvent("item_purchased", OnShopItemPurchased);
			this.TryUnsubscribeEvent(ZEvent.purchaseMade, OnPurchaseMade);
			this.TryUnsubscribeEvent("popup_did_show", OnPopupDidShow);
			this.TryUnsubscribeEvent("shop_tab_button_clicked", OnShopTabButtonClicked);
			this.TryUnsubscribeEvent("shop_button_clicked", OnShopButtonClicked);
		}

		#endregion

		#region EventHandlers

		private void OnShopItemPurchased(ZEventContext context)
		{
			ZShopItemSettings settings = context.GetValue<ZShopItemSettings>("shop_item_settings");
			// An event without shop item settings is dropped without tracking.
			if (settings != null)
			{
				// The reward is logged in the string form built by the reward settings factory.
				string reward = ZRewardSettingsFactory.GetString(settings.reward);
				TrackEvent("store_purchase", "reward", reward);
			}
		}

		void OnPurchaseMade(ZEventContext eventContext)
		{
			ZPurchaseProductInfo product = eventContext.GetValue<ZPurchaseProductInfo>(ZEventKey.purchaseProductInfo);
			ZPurchaseJobBuy.Ans answer = eventContext.GetValue<ZPurchaseJobBuy.Ans>(ZEventKey.purchaseAns);
			// Only purchases whose answer code is ok are reported; any other code sends nothing.
			if (answer.code == "ok")
			{
				ZCommandBus.GetBus("appLogic").Publish(new ZProfileCmdAnalyticsPurchaseMade()
				{
						productId = product.productId
				});
			}
		}

		private void OnPopupDidShow(ZEventContext eventcontext)
		{
			if (eventcontext.GetValue<string>("popup_name") == ZUiPopupKey.shopPopup)
			{
				TrackEvent("store_opened");
			}
		}

		private void OnShopTabButtonClicked(ZEventContext eventcontext)
		{
			// The clicked tab's index is sent as the index parameter.
			TrackEvent("store_tab_clicked", "index", eventcontext.GetValue<int>("index"));
		}

		private void OnShopButtonClicked(ZEventContext eventcontext)
		{
			TrackEvent("store_button_clicked");
		}

		#endregion
	}
}
