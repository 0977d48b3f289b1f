/*
 * Stores one ritual's saved state: its stage, the slot ids it uses, its timing fields and its own
 * orb container and inventory. The timing fields feed the elapsed-time formula in the ritual
 * extension methods.
 */
namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Profile data ritual
    /// </summary>
    [Serializable]
    public class ZProfileDataRitual
    {
        #region nested types

        /// <summary>
        /// Ritual state
        /// </summary>
        public enum State
        {
            Empty = 0,
            ReadyToStart,
            Executing,
            Completed,
            Interrupted,
            ReadyToContinue,
            Cancelled
        }

        #endregion

        public int ritualIndex;

        /// <summary>
        /// CompleteRitual resets this to DateTime.MinValue.
        /// </summary>
        public DateTime ritualStartTime;

        public State state;

        public List<int> slotIds;

        public int stolenSlotId;

        public DateTime interruptedTime;

        public TimeSpan pauseTime;

        /// <summary>
        /// Only each entry's value is read; the ticks are summed and added to the elapsed melting
        /// time.
        /// </summary>
        public List<ZProfileEventRitualMeltingTimeReduced> reduceList;

        public ZProfileDataOrbsContainer orbsContainer;

        public ZProfileDataOrbInventory orbInventory;

        /// <summary>
        /// Every list and child object is created here and state starts as Empty, so the extension
        /// methods can iterate without null checks.
        /// </summary>
        public ZProfileDataRitual()
        {
            this.slotIds = new List<int>();
            this.state = State.Empty;
            this.reduceList = new List<ZProfileEventRitualMeltingTimeReduced>();
            this.orbsContainer = new ZProfileDataOrbsContainer();
            this.orbInventory = new ZProfileDataOrbInventory();
        }
    }
}
