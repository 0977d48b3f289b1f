/*
 * Sends analytics for upgrades. Started and completed profile events from the app-logic bus become
 * dungeon or guardians upgrade events carrying id, current grade and name. A screen_did_show
 * object event becomes a screen-opened event when an upgrade screen is opened directly from the
 * lobby. DoBegin subscribes to all three sources and DoEnd removes them.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Upgrade.Client.Analytics
{
    public class ZAnalyticsTrackerUpgrade : ZAnalyticsTrackerT<ZAnalyticsEventUpgrade>, ZIEventHandler<ZProfileEventUpgradeStarted>,
                                            ZIEventHandler<ZProfileEventUpgradeCompleted>
    {
        protected override void DoBegin()
        {
            ZObjectExtEvent.SubscribeEvent(this, "screen_did_show", OnScreenDidShow);
            ZEventBus.GetBus(ZBusTag.appLogic).RegisterHandler<ZProfileEventUpgradeStarted>(this);
            ZEventBus.GetBus(ZBusTag.appLogic).RegisterHandler<ZProfileEventUpgradeCompleted>(this);
        }

        protected override void DoEnd()
        {
            ZObjectExtEvent.TryUnsubscribeEvent(this, "screen_did_show", OnScreenDidShow);
            ZEventBus.GetBus(ZBusTag.appLogic).UnRegisterHandler<ZProfileEventUpgradeStarted>(this);
            ZEventBus.GetBus(ZBusTag.appLogic).UnRegisterHandler<ZProfileEventUpgradeCompleted>(this);
        }

        public void Handle(ZProfileEventUpgradeStarted message)
        {
            var args = new Dictionary<string, object>
                       {
                               { "id", message.upgradeId },
                               { "current_grade", message.grade },
                               { "name", message.upgradableObjectKey }
                       };

            // Only the Dungeon and Objects groups are tracked, and any other group sends nothing.
            // Objects maps to the guardians event names.
            switch (message.group)
            {
                case ZUpgradeGroup.Dungeon:
                    TrackEvent("dungeon_upgrade_started", args);
                    break;
                case ZUpgradeGroup.Objects:
                    TrackEvent("guardians_upgrade_started", args);
                    break;
            }
        }

        public void Handle(ZProfileEventUpgradeCompleted message)
        {
            var args = new Dictionary<string, object>
                       {
                               { "id", message.upgradeId },
                               { "current_grade", message.grade },
                               { "name", message.upgradableObjectKey }
                       };

            // Same group mapping as for started upgrades, using the finished event names.
            switch (message.group)
            {
                case ZUpgradeGroup.Dungeon:
                    TrackEvent("dungeon_upgrade_finished", args);
                    break;
                case ZUpgradeGroup.Objects:
                    TrackEvent("guardians_upgrade_finished", args);
                    break;
            }
        }

        private void OnScreenDidShow(ZEventContext eventcontext)
        {
            var currentScreenName = eventcontext.GetValue<string>("screen_name");
            // previousScreenName is read when the show event is handled, so reaching an upgrade
            // screen from any screen other than lobby_screen tracks nothing. Example: lobby_screen
            // followed by upgrade_dungeon_screen sends screen_dungeon_upgrade_opened.
            if (currentScreenName == "upgrade_room_objects_screen" && ZNewGlob<ZUiManager>.instance.previousScreenName == "lobby_screen")
            {
                TrackEvent("screen_guardians_upgrade_opened");
            }

            if (currentScreenName == "upgrade_dungeon_screen" && ZNewGlob<ZUiManager>.instance.previousScreenName == "lobby_screen")
            {
                TrackEvent("screen_dungeon_upgrade_opened");
            }
        }
    }
}
