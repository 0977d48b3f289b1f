/*
 * Updates the profile's analytics counters on the server side of the profile. DoSetup registers
 * the purchase-made command handler on the command dispatcher, and the chest, gold and gems
 * handlers on the event dispatcher, each only when that dispatcher exists. DoCleanup removes the
 * same handlers. DoBegin and each handler change _dataProvider.data.analytics in place, and after
 * a real change they publish an analytics-data-changed event. The client analytics manager takes
 * that event's section as its new copy.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Analytics.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Analytics.Server.Profile
{
    /// <summary>
    /// Keeps the profile's analytics section: launch dates, the payer flag, opened chests and
    /// spent gold and gems. Each change is published as the analytics-data-changed event with a
    /// copy of the section.
    /// </summary>
    public class ZProfileSystemAnalytics : ZProfileSystemT<ZProfileData>,
        ZICommandHandler<ZProfileCmdAnalyticsPurchaseMade>,
        ZIEventHandler<ZProfileEventChestRewardsConsumed>,
        ZIEventHandler<ZProfileEventGoldChanged>,
        ZIEventHandler<ZProfileEventGemsChanged>
    {
        /// <summary>
        /// Keys of the spent-consumables counter, as the user-properties providers read them.
        /// </summary>
        public const string goldKey = "gold";
        public const string gemKey = "gem";

        protected override void DoSetup()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdAnalyticsPurchaseMade>(this);
            }
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventChestRewardsConsumed>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventGoldChanged>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventGemsChanged>(this);
            }
        }

        protected override void DoCleanup()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdAnalyticsPurchaseMade>(this);
            }
            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventChestRewardsConsumed>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventGoldChanged>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventGemsChanged>(this);
            }
        }

        /// <summary>
        /// A session starts: the first one stamps the first launch date, every one the last.
        /// </summary>
        protected override void DoBegin()
        {
            var analytics = _dataProvider.data.analytics;
            var now = ZNewGlob<ZTimeManager>.instance.nowUtc;
            // default(DateTime) marks a profile that has never launched, so the first launch date
            // is written once and then kept.
            if (analytics.firstLaunchDate == default(DateTime))
            {
                analytics.firstLaunchDate = now;
            }
            analytics.lastLaunchDate = now;
            PublishDataChanged();
        }

        public void Handle(ZProfileCmdAnalyticsPurchaseMade message)
        {
            var analytics = _dataProvider.data.analytics;
            // Only the first purchase sets the flag and publishes an event; later purchases change
            // nothing and send nothing.
            if (!analytics.isPayer)
            {
                analytics.isPayer = true;
                PublishDataChanged();
            }
        }

        public void Handle(ZProfileEventChestRewardsConsumed message)
        {
            // A reward without a chest type is ignored: nothing is counted and no event is sent.
            if (string.IsNullOrEmpty(message.chestType))
                return;
            Count(_dataProvider.data.analytics.openedChests, message.chestType, 1);
            PublishDataChanged();
        }

        /// <summary>
        /// Only spending is counted, as a negative sum like the deltas.
        /// </summary>
        public void Handle(ZProfileEventGoldChanged message)
        {
            // Earnings and zero deltas return before counting, so no event is published for them.
            if (message.delta >= 0)
                return;
            Count(_dataProvider.data.analytics.spentConsumables, goldKey, message.delta);
            PublishDataChanged();
        }

        public void Handle(ZProfileEventGemsChanged message)
        {
            if (message.delta >= 0)
                return;
            Count(_dataProvider.data.analytics.spentConsumables, gemKey, message.delta);
            PublishDataChanged();
        }

        /// <summary>
        /// Adds value to the counter under key and creates the key when it is missing. For example,
        /// Count(map, "gold", -30) on an empty map gives gold = -30, and a second call with -20
        /// gives -50.
        /// </summary>
        private static void Count(Dictionary<string, int> counters, string key, int value)
        {
            int current;
            // On a miss TryGetValue leaves current at 0, so a new key starts from zero.
            counters.TryGetValue(key, out current);
            counters[key] = current + value;
        }

        private void PublishDataChanged()
        {
            // The event carries the section's Clone() result rather than the live object that
            // later handlers keep changing.
            PublishEvents(new ZProfileEventAnalyticsDataChanged
            {
                profileData = _dataProvider.data.analytics.Clone() as ZProfileDataAnalytics
            });
        }
    }
}
