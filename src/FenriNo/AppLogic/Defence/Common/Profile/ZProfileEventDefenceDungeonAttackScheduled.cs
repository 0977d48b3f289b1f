/*
 * Profile event carrying a reference time and the list of attack times scheduled from it. Cloning
 * copies the time and builds a new list of the same times.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    /// <summary>
    /// Генерируется при выполнении <see cref="Command.ZCommandProfileDefenceAttackSchedule"/>.
    /// </summary>
    [Serializable]
    public class ZProfileEventDefenceDungeonAttackScheduled : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Время привязки точек атак.
        /// </summary>
        public DateTime currentTime;
        /// <summary>
        /// Времена атак.
        /// </summary>
        public List<DateTime> attackTimes;
        #endregion
        
        
        #region CTOR
        /// <summary>
        /// The list starts empty, never null, for a freshly built event.
        /// </summary>
        public ZProfileEventDefenceDungeonAttackScheduled() {
            attackTimes = new List<DateTime>();
        }
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceDungeonAttackScheduled;
            if (clone != null) {
                clone.currentTime = currentTime;
                // A null list stays null; otherwise the clone gets its own list, e.g. three times
                // in gives three equal times out in the same order.
                clone.attackTimes = (attackTimes != null) ? new List<DateTime>() : null;
                if (attackTimes != null) {
                    foreach (var attackTime in attackTimes) {
                        // DateTime is a value type, so adding copies the value itself and nothing
                        // is shared.
                        clone.attackTimes.Add(attackTime);
                    }
                }
            }
        }
        #endregion
    }
}
