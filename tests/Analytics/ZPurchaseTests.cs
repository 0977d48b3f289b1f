using System;
using System.IO;
using Billing;
using Facebook.Unity;
using JalriNor.Global;
using JalriNor.Purchase;
using JalriNor.Skeleton;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Analytics
{
    [Collection("EngineLoop")]
    public class ZPurchaseTests : IDisposable
    {
        private readonly string _oldDataFolder = Environment.GetEnvironmentVariable("FENRINO_DATA");

        public ZPurchaseTests()
        {
            Environment.SetEnvironmentVariable("FENRINO_DATA", Path.Combine(Path.GetTempPath(), "fenrino-purchase-" + Guid.NewGuid().ToString("N")));
            EngineLoop.Reset();
            EngineLoop.paced = false;
            FBStandIn.Clear();
            StoreStandIn.Clear();
            Assert.NotNull(ZNewGlob<ZAnalyticsManager>.instance);
            EngineLoop.Step();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            FBStandIn.Clear();
            StoreStandIn.Clear();
            Environment.SetEnvironmentVariable("FENRINO_DATA", _oldDataFolder);
        }

        private ZPurchaseJobBuy Buy(string alias)
        {
            var job = new ZPurchaseJobBuy(alias);
            job.Schedule();
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, 10));
            EngineLoop.Run(2);
            return job;
        }

        private static void List(string alias, decimal price)
        {
            string productId = ZNewGlob<ZPurchaseManager>.instance.GetProductIdForAlias(alias);
            StoreStandIn.catalog[productId] = new StoreProduct(productId, price, "USD");
        }

        /// <summary>
        /// The billing stand-in answers a listed product unpaid: the purchase fails and nothing
        /// is reported to the analytics services as purchased.
        /// </summary>
        [Fact]
        public void PurchaseIsAnsweredUnpaidAndNothingIsRecorded()
        {
            List("gems_pack_1", 1.99m);

            ZPurchaseJobBuy job = Buy("gems_pack_1");

            Assert.Equal(ZPurchaseAnsCode.Failed, job.ans.code);
            Assert.False(job.isSuccessful);
            Assert.Single(StoreStandIn.requests);
            Assert.Empty(FBStandIn.purchases);
        }

        /// <summary>
        /// Only a test's own call lets one purchase through; it then carries the store's receipt and
        /// reaches the social plug-in's purchase log with its price, and the next one is unpaid again.
        /// </summary>
        [Fact]
        public void OnlyPayNextLetsOnePurchaseThroughWithItsReceiptAndPrice()
        {
            List("gems_pack_1", 1.99m);
            StoreStandIn.PayNext();

            ZPurchaseJobBuy paid = Buy("gems_pack_1");
            ZPurchaseJobBuy next = Buy("gems_pack_1");

            Assert.Equal(ZPurchaseManager.ResultCode.kNone, paid.ans.code);
            Assert.False(string.IsNullOrEmpty(paid.ans.additionalInfo["receipt"]));
            FBStandIn.Purchase reported = Assert.Single(FBStandIn.purchases);
            Assert.Equal(1.99f, reported.amount, 3);
            Assert.Equal("USD", reported.currency);
            Assert.Equal(ZPurchaseAnsCode.Failed, next.ans.code);
        }

        /// <summary>
        /// Binding the profile to Facebook goes to the sign-in stand-in, which reports no one
        /// logged in: the bind fails and the message box says so.
        /// </summary>
        [Fact]
        public void AFacebookBindTheSignInRefusesShowsTheMessageBoxAndFails()
        {
            var bind = new FenriNo.AppLogic.Profile.Client.ZJobFacebookBind();
            bind.Schedule();
            var ui = ZNewGlob<ZUiManager>.instance;
            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.messageBoxPopup), 100));
            Assert.Equal("fb_connect_failed_text", ui.GetPopup(ZUiPopupKey.messageBoxPopup).transform.Find("_messageText").GetComponent<UnityEngine.UI.Text>().text);
            ui.GetPopup(ZUiPopupKey.messageBoxPopup).transform.Find("_okButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => bind.isFetched, 100));
            Assert.False(bind.ans.isSuccessful);
        }
    }
}
