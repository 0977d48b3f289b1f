/*
 * Profile event for removing the unsealed map from a slot, with the slot index and the removed
 * map; cloning copies both.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceMapUnsealedUnset : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Слот.
        /// </summary>
        public int slotIndex;
        /// <summary>
        /// Карта, которая была выставлена в слот.
        /// </summary>
        public ZDefenceMapUnsealedSettings unsealedMap;
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapUnsealedUnset;
            if (clone != null) {
                clone.slotIndex = slotIndex;
                // The map is cloned through its own Clone; null stays null.
                clone.unsealedMap = (unsealedMap != null) ? unsealedMap.Clone() as ZDefenceMapUnsealedSettings : null;
            }
        }
        #endregion
    }
}
