/*
 * Profile event holding the index of an unlocked slot; cloning copies that single integer.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceMapUnsealedSlotUnlocked : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Открытый слот.
        /// </summary>
        public int slotIndex;
        #endregion
        
        #region ZProfileEvent

        protected override void DoCloneMembers(ZProfileEvent toObject) {
            // A toObject of another type is left unchanged, since the as-cast gives null.
            var clone = toObject as ZProfileEventDefenceMapUnsealedSlotUnlocked;
            if (clone != null) {
                clone.slotIndex = slotIndex;
            }
        }
        #endregion
    }
}
