/*
 * Sends shop analytics from three inputs. Mystic and epic chest purchase events are tracked by
 * name. Successful store purchases are passed on as a command to the "appLogic" command bus
 * instead of being tracked here. Gem decreases from profile events become "gems_spent" events.
 * DoBegin subscribes to all of these, and DoEnd removes each subscription.
 */
using System;
using JalriNor.Skeleton;
using FenriNo.Gameplay.Controller;
using JalriNor.Purchase;
using JalriNor.Global;
using System.Collections.Generic;
using UnityEngine.Assertions;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.Skeleton.Commands;
using FenriNo.AppLogic.Analytics.Common.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Analytics.Tracker
{
    public class ZAnalyticsTrackerShop : ZAnalyticsTrackerT<ZAnalyticsEventShop>, ZIEventHandler<ZProfileEventGemsChanged>
    {
        private const string _paramChestEpic = "chest_epic";
        private const string _paramChestMystic = "chest_mystic";
        private const string _paramChestUnlock = "chest_unlock";
        private const string _paramUpgradeSpeedUp = "upgrade_speed_up";
        private const string _paramKeys = "keys"; 
        private const string _paramRespin = "respin";
        private const string _paramRitual = "ritual";

        protected override void DoBegin()
        {
            this.SubscribeEvent("mystic_chest_purchased", OnMysticChestPurchased);
            this.SubscribeEvent("epic_chest_purchased", OnEpicChestPurchased);
            this.SubscribeEvent(ZEvent.purchaseMade, OnPurchaseMade);
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventGemsChanged>(this);
        }

        protected override void DoEnd()
        {
            this.TryUnsubscribeEvent("mystic_chest_purchased", OnMysticChestPurchased);
            this.TryUnsubscribeEvent("epic_chest_purchased", OnEpicChestPurchased);
            this.TryUnsubscribeEvent(ZEvent.purchaseMade, OnPurchaseMade);
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventGemsChanged>(this);
        }

        public void Handle(ZProfileEventGemsChanged message)
        {
            // Only a negative delta counts as spending; for example, a delta of -50 is reported as
            // 50 gems.
            if (message.delta < 0)
            {
                int gemsSpent = Math.Abs(message.delta);
                // Chest buys get a combined target from the "chest" context entry, such as
                // "buy_chest-epic" for an "epic" chest; other initiators are used as the target
                // unchanged.
                if (message.initiator == "buy_chest")
                {
                    string target_property = message.context["chest"] as string;
                    string target = string.Format("{0}-{1}", message.initiator, target_property);
                    TrackGemsSpent(target, gemsSpent);
                }
                else
                {
                    TrackGemsSpent(message.initiator, gemsSpent);
                }
            }
        }

        void OnMysticChestPurchased(ZEventContext context)
        {
            TrackEvent("mystic_chest_purchased");
        }

        void OnEpicChestPurchased(ZEventContext context)
        {
            TrackEvent("epic_chest_purchased");
        }

        void OnPurchaseMade(ZEventContext eventContext)
        {
            ZPurchaseProductInfo product = eventContext.GetValue<ZPurchaseProductInfo>(ZEventKey.purchaseProductInfo);
            ZPurchaseJobBuy.Ans ans = eventContext.GetValue<ZPurchaseJobBuy.Ans>(ZEventKey.purchaseAns);

            // Only the kNone result code is forwarded; any other code sends nothing.
            if (ans.code == ZPurchaseManager.ResultCode.kNone)
            {
                // Only the product id is passed on; the command's handler on the bus decides what
                // is recorded.
                FenriNo.Common.Messaging.ZCommandBus.GetBus("appLogic").Publish(
                        new ZProfileCmdAnalyticsPurchaseMade
                        {
                            productId = product.productId
                        }
                    );
            }
        }

        /// <summary>
        /// Both gem-spend paths in Handle end here, so every spend uses the same event name and
        /// property keys.
        /// </summary>
        private void TrackGemsSpent(string target, int gemsAmount)
        {
            var properties = new Dictionary<string, object>
            {
                { "gems_spent_target", target },
                { "gems_amount", gemsAmount }
            };

            TrackEvent("gems_spent", properties);
        }
    }
}
