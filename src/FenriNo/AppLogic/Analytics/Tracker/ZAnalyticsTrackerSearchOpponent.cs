/*
 * Reports each found opponent's generated dungeon to analytics as a "dungeon_generated" event. The
 * tracker registers with the "appLogic" bus in DoBegin and unregisters in DoEnd. Between those
 * calls, each ZEventOpponentFound becomes a property dictionary of two stone values, the gold
 * amount and the first two room ids.
 */
using FenriNo.Common.Events;
using FenriNo.Skeleton.Events;
using FenriNo.Gameplay.Controller;
using JalriNor.Global;
using JalriNor.Skeleton;
using System.Collections.Generic;
using FenriNo.Settings.Ext.Gameplay.Dungeon;
using FenriNo.Skeleton.Messages;

/// <summary>
/// Holds only the event name constant and is used as the type argument for the tracker base class.
/// </summary>
public class ZAnalyticsEventSearchOpponent
{
	public const string eventDungeonGenerated = "dungeon_generated";
}

namespace FenriNo.AppLogic.Analytics.Tracker
{
    public class ZAnalyticsTrackerSearchOpponent : ZAnalyticsTrackerT<ZAnalyticsEventSearchOpponent>, ZIEventHandler<ZEventOpponentFound>
    {
        protected override void DoBegin()
        {
            // Pairs with the UnRegisterHandler call in DoEnd, so both must name the same bus.
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZEventOpponentFound>(this);
        }

        protected override void DoEnd()
        {
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZEventOpponentFound>(this);
        }

        public void Handle(ZEventOpponentFound message)
        {
            var properties = new Dictionary<string, object>();

            // The generated dungeon must have at least two room exploration settings and two
            // rooms. Fewer throws an index exception. Index 0 is reported as the right stone and
            // index 1 as the left.
            properties.Add("stone_right_value", message.gameplayModeSettings.dungeonSettings.roomsExplorationSettings[0].orbs);
            properties.Add("stone_left_value", message.gameplayModeSettings.dungeonSettings.roomsExplorationSettings[1].orbs);
            properties.Add("gold_amount", message.gameplayModeSettings.dungeonSettings.GetGold());
            // Only the first two rooms are reported, and any further rooms in the list are left
            // out.
            properties.Add("room_one_id", message.gameplayModeSettings.dungeonSettings.rooms[0].roomId.value);
            properties.Add("room_two_id", message.gameplayModeSettings.dungeonSettings.rooms[1].roomId.value);

            TrackEvent(ZAnalyticsEventSearchOpponent.eventDungeonGenerated, properties);
        }
    }
}
