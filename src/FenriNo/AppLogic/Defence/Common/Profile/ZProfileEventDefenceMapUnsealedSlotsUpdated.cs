/*
 * Profile event carrying the full list of unsealed-map slots after a change; cloning builds a new
 * list with each slot cloned.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    /// <summary>
    /// Генерируется при любых изменениях в слотах доступных карт,
    /// то есть когда меняется состояние слотов или выставляется карта.
    /// </summary>
    [Serializable]
    public class ZProfileEventDefenceMapUnsealedSlotsUpdated : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Список слотов.
        /// </summary>
        public List<ZProfileDataDefenceMapUnsealedSlot> slots;
        #endregion
        
        #region CTOR
        /// <summary>
        /// The list starts empty for a newly built event.
        /// </summary>
        public ZProfileEventDefenceMapUnsealedSlotsUpdated() {
            slots = new List<ZProfileDataDefenceMapUnsealedSlot>();
        }
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapUnsealedSlotsUpdated;
            if (clone != null) {
                // A null list stays null rather than becoming empty.
                clone.slots = (slots != null) ? new List<ZProfileDataDefenceMapUnsealedSlot>() : null;
                if (slots != null) {
                    foreach (var slot in slots) {
                        // Slots are cloned one by one in order; null entries stay null, e.g. [s1,
                        // null] clones to [copy of s1, null].
                        clone.slots.Add(slot != null ? slot.Clone() as ZProfileDataDefenceMapUnsealedSlot : null);
                    }
                }
            }
        }
        #endregion
    }
}
