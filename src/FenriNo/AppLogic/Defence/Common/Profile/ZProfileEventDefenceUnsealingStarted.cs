/*
 * Profile event for an unsealing that began, with the sealed map and start time; cloning clones
 * the map and copies the time.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceUnsealingStarted : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Запечатанная карта, для которой началась разблокировка.
        /// ВНИМАНИЕ: НЕ СОДЕРЖИТ ДОЛГОВЕЧНОСТИ.
        /// </summary>
        public ZDefenceMapSealedSettings map;
        /// <summary>
        /// Время старта.
        /// </summary>
        public DateTime startTime;
        #endregion

        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceUnsealingStarted;
            if (clone != null) {
                // A null map stays null; the DateTime that follows is a value and is copied
                // directly.
                clone.map = (map != null) ? map.Clone() as ZDefenceMapSealedSettings : null;
                clone.startTime = startTime;
            }
        }
        #endregion
    }
}
