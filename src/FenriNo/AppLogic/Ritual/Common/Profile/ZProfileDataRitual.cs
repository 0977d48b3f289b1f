/*
 * Ritual state kept in the profile: the ritual number, its start time, a state enum, the used slot
 * ids, the stolen slot, the interruption time and pause length, the applied time reductions, and
 * the orb container and inventory. The constructor gives every collection and sub-object a
 * non-null empty value and sets the state to Empty. Clone produces a deep copy: scalars are
 * copied, the container and inventory are cloned, and the reduction list and slot id list are
 * rebuilt item by item.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileDataRitual : System.ICloneable
    {
        /// <summary>
        /// The aliases share the underlying values of the earlier members, so WaitingOrb equals
        /// Empty and Melting equals Executing, and comparisons match whichever name is used.
        /// Because each alias has the same value as its member, a switch cannot list both names of
        /// one value as separate case labels.
        /// </summary>
        public enum State
        {
            Empty,
            ReadyToStart,
            Executing,
            Completed,
            Interrupted,
            ReadyToContinue,
            /// <summary>
            /// Cancelled has no alias.
            /// </summary>
            Cancelled,
            // The profile system's names for the same states.
            WaitingOrb = Empty,
            Filling = ReadyToStart,
            Melting = Executing,
            Stolen = Interrupted,
            InProgress = ReadyToContinue,
        }

        public int ritualIndex;

        public DateTime ritualStartTime;

        public State state;

        public List<int> slotIds;

        public int stolenSlotId;

        public DateTime interruptedTime;

        public TimeSpan pauseTime;

        public List<ZProfileEventRitualMeltingTimeReduced> reduceList;

        public ZProfileDataOrbsContainer orbsContainer;
        public ZProfileDataOrbInventory orbInventory;

        /// <summary>
        /// After construction the state is Empty and every list and sub-object is non-null.
        /// </summary>
        public ZProfileDataRitual()
        {
            this.slotIds = new List<int>();
            this.state = State.Empty;
            this.reduceList = new List<ZProfileEventRitualMeltingTimeReduced>();
            this.orbsContainer = new ZProfileDataOrbsContainer();
            this.orbInventory = new ZProfileDataOrbInventory();
        }

        public object Clone()
        {
            // The object initializer runs after the constructor, so the container and inventory
            // built there are replaced by clones of this instance's. Both must be non-null here,
            // since Clone is called on them directly.
            ZProfileDataRitual dataRitual = new ZProfileDataRitual
            {
                state = this.state,
                interruptedTime = this.interruptedTime,
                pauseTime = this.pauseTime,
                ritualIndex = this.ritualIndex,
                ritualStartTime = this.ritualStartTime,
                stolenSlotId = this.stolenSlotId,
                orbInventory = this.orbInventory.Clone() as ZProfileDataOrbInventory,
                orbsContainer = this.orbsContainer.Clone() as ZProfileDataOrbsContainer,
            };

            // The new instance's reduceList is the empty list created by its constructor. Each
            // entry is cloned through its own Clone method, and a null entry is kept as null.
            for (int i = 0; i < this.reduceList.Count; ++i)
            {                
                dataRitual.reduceList.Add(this.reduceList[i] != null ? this.reduceList[i].Clone() as ZProfileEventRitualMeltingTimeReduced : null);
            }

            // Slot ids are ints, so the copy's list is independent and keeps the same order.
            foreach (var iter in this.slotIds)
            {
                dataRitual.slotIds.Add(iter);
            }

            return dataRitual;
        }
    }
}
