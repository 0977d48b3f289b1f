/*
 * Turns four chest lifecycle events from the "appLogic" event bus into analytics events: a chest
 * placed in a slot, an unlock starting, an unlock finishing and its rewards being taken. DoBegin
 * registers this tracker for each event type and DoEnd unregisters the same four. Each handler
 * makes exactly one TrackEvent call through the base tracker, with a fixed event name and the
 * chest type under "chest_type".
 */
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using FenriNo.AppLogic.Chest.Common.Profile;

namespace FenriNo.AppLogic.Consumables.Client.Analytics
{
    public class ZAnalyticsTrackerChest : ZAnalyticsTrackerT<ZAnalyticsEventChest>,
        ZIEventHandler<ZProfileEventChestPutToSlot>, ZIMessageHandler<ZProfileEventChestPutToSlot>,
        ZIEventHandler<ZProfileEventChestUnlockingStarted>, ZIMessageHandler<ZProfileEventChestUnlockingStarted>,
        ZIEventHandler<ZProfileEventChestUnlockingCompleted>, ZIMessageHandler<ZProfileEventChestUnlockingCompleted>,
        ZIEventHandler<ZProfileEventChestRewardsConsumed>, ZIMessageHandler<ZProfileEventChestRewardsConsumed>
    {
        /// <summary>
        /// Each call looks up the "appLogic" bus by name and registers one event type, so a chest
        /// event not listed here never reaches its Handle method.
        /// </summary>
        protected override void DoBegin()
        {
            ZEventBus.GetBus("appLogic")
                .RegisterHandler<ZProfileEventChestPutToSlot>(this);
            ZEventBus.GetBus("appLogic")
                .RegisterHandler<ZProfileEventChestUnlockingStarted>(this);
            ZEventBus.GetBus("appLogic")
                .RegisterHandler<ZProfileEventChestUnlockingCompleted>(this);
            ZEventBus.GetBus("appLogic")
                .RegisterHandler<ZProfileEventChestRewardsConsumed>(this);
        }

        /// <summary>
        /// Keep this list in step with DoBegin, so that every type registered there is also
        /// unregistered here.
        /// </summary>
        protected override void DoEnd()
        {
            ZEventBus.GetBus("appLogic")
                .UnRegisterHandler<ZProfileEventChestPutToSlot>(this);
            ZEventBus.GetBus("appLogic")
                .UnRegisterHandler<ZProfileEventChestUnlockingStarted>(this);
            ZEventBus.GetBus("appLogic")
                .UnRegisterHandler<ZProfileEventChestUnlockingCompleted>(this);
            ZEventBus.GetBus("appLogic")
                .UnRegisterHandler<ZProfileEventChestRewardsConsumed>(this);
        }

        public void Handle(ZProfileEventChestPutToSlot message)
        {
            // Putting a chest into a slot is reported as "chest_received", not as an opening.
            TrackEvent("chest_received", "chest_type", message.chestType);
        }

        public void Handle(ZProfileEventChestUnlockingStarted message)
        {
            TrackEvent("chest_unlock_started", "chest_type", message.chestType);
        }

        public void Handle(ZProfileEventChestUnlockingCompleted message)
        {
            TrackEvent("chest_unlock_finished", "chest_type", message.chestType);
        }

        public void Handle(ZProfileEventChestRewardsConsumed message)
        {
            // "chest_opened" is sent when the rewards are taken, which is a separate step from the
            // unlock finishing ("chest_unlock_finished").
            TrackEvent("chest_opened", "chest_type", message.chestType);
        }
    }
}
