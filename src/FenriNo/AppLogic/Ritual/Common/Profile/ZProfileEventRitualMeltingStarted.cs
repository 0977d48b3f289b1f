/*
 * Event describing a melting start: its duration, gem count, ritual number, start time, pause time
 * and the list of time reductions. DoCloneMembers copies the scalars and rebuilds the reduction
 * list, cloning each entry, so the clone's list is independent of this event's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventRitualMeltingStarted : ZProfileEvent
    {
        public TimeSpan duration;

        public int gemsToComplete;

        public int ritualIndex;

        public DateTime startTime;

        public List<ZProfileEventRitualMeltingTimeReduced> reducedList;  // reduced from it

        public TimeSpan pauseTime;

        /// <summary>
        /// The constructor creates an empty reducedList, so a new event always starts with a
        /// non-null list.
        /// </summary>
        public ZProfileEventRitualMeltingStarted()
        {
            this.reducedList = new List<ZProfileEventRitualMeltingTimeReduced>();
        }

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventRitualMeltingStarted subObject = toObject as ZProfileEventRitualMeltingStarted;
            if (subObject != null)
            {
                subObject.duration = this.duration; 
                subObject.gemsToComplete = this.gemsToComplete;
                subObject.ritualIndex = this.ritualIndex;
                subObject.startTime = this.startTime;
                // A null list stays null in the clone; otherwise the clone gets a new empty list,
                // which the loop below fills.
                subObject.reducedList = this.reducedList != null ? new List<ZProfileEventRitualMeltingTimeReduced>() : null;
                subObject.pauseTime = this.pauseTime;
                if (this.reducedList != null)
                {
                    for (int i = 0; i < this.reducedList.Count; ++i)
                    {
                        // Each reduction is cloned through its own Clone method, and null entries
                        // are kept as null so that positions match.
                        subObject.reducedList.Add(this.reducedList[i] != null ? this.reducedList[i].Clone() as ZProfileEventRitualMeltingTimeReduced : null);
                    }
                }
            }
        }
    }
}
