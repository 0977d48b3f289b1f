/*
 * Event describing an update during melting: the duration, start time, pause time, a float
 * progress value, the ritual state and the list of time reductions. DoCloneMembers copies the
 * scalars and the state, then rebuilds the reduction list with a clone of each entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventRitualMeltingUpdated : ZProfileEvent
    {
        public TimeSpan duration;

        public DateTime startTime;

        public List<ZProfileEventRitualMeltingTimeReduced> reduceList;  // reduced from it

        public TimeSpan pauseTime;

        /// <summary>
        /// The code places no limit on the range of this value; it is copied as is.
        /// </summary>
        public float progress;

        /// <summary>
        /// Uses the ritual state enum, so its aliased names compare equal to the names they alias.
        /// </summary>
        public ZProfileDataRitual.State state;

        public ZProfileEventRitualMeltingUpdated()
        {
            // The constructor creates an empty reduceList, so a new event starts with a non-null
            // list.
            this.reduceList = new List<ZProfileEventRitualMeltingTimeReduced>();
        }

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventRitualMeltingUpdated subObject = toObject as ZProfileEventRitualMeltingUpdated;
            if (subObject != null)
            {
                subObject.duration = this.duration;
                subObject.startTime = this.startTime;
                subObject.progress = this.progress;
                subObject.pauseTime = this.pauseTime;
                // A null list stays null in the clone; a non-null list gets a fresh list that the
                // loop fills entry by entry, with null entries kept as null.
                subObject.reduceList = this.reduceList != null ? new List<ZProfileEventRitualMeltingTimeReduced>() : null;
                subObject.state = this.state;
                if (this.reduceList != null)
                {
                    for (int i = 0; i < this.reduceList.Count; ++i)
                    {
                        subObject.reduceList.Add(this.reduceList[i] != null ? this.reduceList[i].Clone() as ZProfileEventRitualMeltingTimeReduced : null);
                    }
                }
            }
        }
    }
}
