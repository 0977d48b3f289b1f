using Billing;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Shop.Client.Job;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.Menu.Utils;
using FenriNo.Tests.Chest;
using JalriNor;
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
        private static void RunAnsweringTheMessageBox(ZIJob job, string expectedMessage)
        {
            job.Schedule();
            ZUiManager ui = ZNewGlob<ZUiManager>.instance;
            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.messageBoxPopup), 50));
            ZUiBaseWidget box = ui.GetPopup(ZUiPopupKey.messageBoxPopup);
            Assert.Equal(expectedMessage, box.transform.Find("_messageText").GetComponent<UnityEngine.UI.Text>().text);
            box.transform.Find("_okButton").GetComponent<ZButton>().OnPointerClick(null);
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, 50));
        }

        /// <summary>
        /// A shop item priced in gems is paid from the player's gems and enrolls its reward; a gem
        /// pack bought in-app goes to the store, which answers unpaid: the failure is shown and
        /// nothing is granted.
        /// </summary>
        [Fact]
        public void AnItemIsBoughtForGemsAndAnInAppPackIsAnsweredUnpaid()
        {
            StoreStandIn.Clear();
            using (var bed = ChestClientTests.Login(gems: 100))
            {
                var items = ZSettingsManager.instance.GetSettings<ZShopItemTableSettings>().items;

                var forGems = new ZJobShopBuyForGem(items.Find(x => x.id == "gold_small"), false);
                RunAnsweringTheMessageBox(forGems, "shop_buy_success_text");
                Assert.True(EngineLoop.RunUntil(() => bed.profile.consumables.gold == 1000, 20));
                Assert.True(forGems.isSuccessful);
                Assert.Equal(90, bed.profile.consumables.gems);

                string productId = ZNewGlob<ZPurchaseManager>.instance.GetProductIdForAlias("gems_pack_1");
                StoreStandIn.catalog[productId] = new StoreProduct(productId, 1.99m, "USD");
                var inApp = new ZJobShopBuyForInApp(items.Find(x => x.id == "gems_small"), false);
                RunAnsweringTheMessageBox(inApp, "shop_buy_fail_text");
                Assert.False(inApp.isSuccessful);
                Assert.Single(StoreStandIn.requests);
                Assert.Equal(90, bed.profile.consumables.gems);
            }
            StoreStandIn.Clear();
        }
    }
}
