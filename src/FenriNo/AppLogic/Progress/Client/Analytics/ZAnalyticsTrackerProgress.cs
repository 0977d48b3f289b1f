/*
 * Sends a "level_up" analytics event when a profile level change on the "appLogic" event bus
 * raises the level. DoBegin registers this tracker for ZProfileEventLevelChanged and DoEnd
 * unregisters it, so events are only seen between those two calls.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Bonus;
using FenriNo.Profile.Events;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;

namespace FenriNo.AppLogic.Progress.Client.Analytics
{
    public class ZAnalyticsTrackerProgress : ZAnalyticsTrackerT<ZAnalyticsEventProgress>,
        ZIEventHandler<ZProfileEventLevelChanged>, ZIMessageHandler<ZProfileEventLevelChanged>
    {
        protected override void DoBegin()
        {
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLevelChanged>(this);
        }

        protected override void DoEnd()
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLevelChanged>(this);
        }

        public void Handle(ZProfileEventLevelChanged message)
        {
            // Only increases are tracked; a change to an equal or lower level sends nothing.
            if (message.newValue > message.oldValue)
            {
                // The payload nests the level's rewards under "level_resources". For example,
                // reaching level 5 with 2 keys and 10 gems gives level=5 and
                // level_resources={keys:2, gems:10}.
                var data = new Dictionary<string, object>()
                {
                    {
                        "level", message.newValue
                    },
                    {
                        "level_resources", new Dictionary<string, int>()
                        {
                            {
                                "keys", message.keys
                            },
                            {
                                "gems", message.gems
                            }
                        }
                    }
                };
                TrackEvent("level_up", data);
            }
        }
    }
}
