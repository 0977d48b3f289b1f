/*
 * Profile event for a slot that could not be unlocked, with the slot index and error text; cloning
 * copies both.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceMapUnsealedSlotUnlockFailed : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Слот, который не смогли открыть.
        /// </summary>
        public int slotIndex;
        /// <summary>
        /// Ошибка.
        /// </summary>
        public string error;
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapUnsealedSlotUnlockFailed;
            if (clone != null) {
                clone.slotIndex = slotIndex;
                // Null or empty error becomes string.Empty, so the clone's error is never null.
                clone.error = string.IsNullOrEmpty(error) ? string.Empty : string.Copy(error);
            }
        }
        #endregion
    }
}
