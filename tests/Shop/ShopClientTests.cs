/*
 * Drives the shop popup through its widgets on the engine loop. A player logged in with 100 gems
 * opens the shop, buys a gem-priced item, then switches tab and presses a store-priced pack.
 * BuyAnsweringTheMessageBox clicks an item's button, checks the message box text and dismisses it.
 * It returns only once the shop is interactable again, so each purchase settles before the next
 * begins. StoreStandIn is static and shared across the collection, so it is cleared before and
 * after, and its catalog entry is added before the popup opens, where the pack's price label shows
 * it.
 */
using Billing;
using FenriNo.AppLogic.Shop.Client.Ui;
using FenriNo.Menu.Popups;
using FenriNo.Menu.Utils;
using FenriNo.Tests.Chest;
using JalriNor.Global;
using JalriNor.Purchase;
using JalriNor.Skeleton;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Shop
{
    [Collection("EngineLoop")]
    public class ShopClientTests
    {
        /// <summary>
        /// Both the message text and its dismissal are part of the check; the last wait needs the
        /// box gone and the shop interactable, so the caller's following asserts see a finished
        /// purchase.
        /// </summary>
        private static void BuyAnsweringTheMessageBox(ZUiShopPopupController shop, string itemId, string expectedMessage)
        {
            ZUiShopItemWidget item = shop.GetShopItemWidget(x => x.settings.id == itemId);
            item.transform.Find("_buttonWidget/_button").GetComponent<ZButton>().OnPointerClick(null);
            ZUiManager ui = ZNewGlob<ZUiManager>.instance;
            // Each wait is bounded at 50 frames and its result asserted, so a popup that never
            // appears fails the test.
            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.messageBoxPopup), 50));
            ZUiBaseWidget box = ui.GetPopup(ZUiPopupKey.messageBoxPopup);
            Assert.Equal(expectedMessage, box.transform.Find("_messageText").GetComponent<UnityEngine.UI.Text>().text);
            box.transform.Find("_okButton").GetComponent<ZButton>().OnPointerClick(null);
            Assert.True(EngineLoop.RunUntil(() => !ui.IsPopupShown(ZUiPopupKey.messageBoxPopup) && shop.isInteractable, 50));
        }

        /// <summary>
        /// The shop popup shows the shop items on their tabs with the price in their currency. An
        /// item's buy button priced in gems pays from the player's gems and enrolls its reward; a
        /// gem pack's goes to the store, which answers unpaid: the failure is shown and nothing is
        /// granted.
        /// </summary>
        [Fact]
        public void TheShopPopupsBuyButtonsPayInGemsOrAskTheStoreWhichAnswersUnpaid()
        {
            StoreStandIn.Clear();
            using (var bed = ChestClientTests.Login(gems: 100, p => p.progress.level = 1))
            {
                string productId = ZNewGlob<ZPurchaseManager>.instance.GetProductIdForAlias("gems_pack_1");
                StoreStandIn.catalog[productId] = new StoreProduct(productId, 1.99m, "USD");
                ZUiManager ui = ZNewGlob<ZUiManager>.instance;
                ui.ShowPopup(ZUiPopupKey.shopPopup, "gold");
                var shop = ui.GetPopup(ZUiPopupKey.shopPopup).GetComponent<ZUiShopPopupController>();
                Assert.True(shop.GetShopItemWidget(x => x.settings.id == "gold_small").isVisible);
                Assert.Equal("10", shop.GetShopItemWidget(x => x.settings.id == "gold_small").transform.Find("_buttonWidget/gem_price/_currentPriceText").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal("USD 1.99", shop.GetShopItemWidget(x => x.settings.id == "gems_small").transform.Find("_buttonWidget/in_app_price/_currentPriceText").GetComponent<UnityEngine.UI.Text>().text);

                BuyAnsweringTheMessageBox(shop, "gold_small", "shop_buy_success_text");
                // Gold arrives through the loop, so it is polled for up to 20 frames; gems are
                // then 100 minus the shown price of 10, giving 90.
                Assert.True(EngineLoop.RunUntil(() => bed.profile.consumables.gold == 1000, 20));
                Assert.Equal(90, bed.profile.consumables.gems);

                shop.SelectTab("gem");
                BuyAnsweringTheMessageBox(shop, "gems_small", "shop_buy_fail_text");
                // Exactly one store request was made, for the pack's product id. The gems stay at
                // 90, so the unpaid answer neither charged nor granted anything.
                Assert.Equal(productId, Assert.Single(StoreStandIn.requests));
                Assert.Equal(90, bed.profile.consumables.gems);
                ui.TryHidePopup(ZUiPopupKey.shopPopup);
            }
            // Cleared again so the recorded request does not carry over into other tests that use
            // the static store.
            StoreStandIn.Clear();
        }
    }
}
