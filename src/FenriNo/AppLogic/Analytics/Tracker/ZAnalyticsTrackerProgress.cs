/*
 * Reports a "level_up" analytics event whenever a profile level change raises the level, listening
 * on the "appLogic" bus only between DoBegin and DoEnd.
 */
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.Common.Events;
using FenriNo.Gameplay.Controller;
using FenriNo.Skeleton.Events;
using FenriNo.Profile.Events;
using System.Collections.Generic;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Analytics.Tracker
{
    public class ZAnalyticsTrackerProgress : ZAnalyticsTrackerT<ZAnalyticsEventProgress>, ZIEventHandler<ZProfileEventLevelChanged>
    {
        protected override void DoBegin()
        {
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLevelChanged>(this);
        }

        protected override void DoEnd()
        {
            FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLevelChanged>(this);
        }

        public void Handle(ZProfileEventLevelChanged message)
        {
            // Only increases are reported; an equal or lower new level sends nothing.
            if (message.newValue > message.oldValue)
            {
                // The new level is sent with a nested map holding the key and gem counts carried
                // by the same message.
                TrackEvent("level_up", "level", message.newValue, "level_resources", new Dictionary<string, int>
                {
                    {"keys",  message.keys},
                    {"gems",  message.gems},
                });
            }
        }
    }
}
