/*
 * Profile event for placing an unsealed map in a slot, keeping the slot index and the map before
 * and after. Cloning copies the index and clones both maps separately.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceMapUnsealedSet : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Слот.
        /// </summary>
        public int slotIndex;
        /// <summary>
        /// Предыдущая карта слота.
        /// </summary>
        public ZDefenceMapUnsealedSettings previousMap;
        /// <summary>
        /// Текущая карта слота.
        /// </summary>
        public ZDefenceMapUnsealedSettings currentMap;
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapUnsealedSet;
            if (clone != null) {
                clone.slotIndex = slotIndex;
                // Each map is cloned on its own, so even the same instance in both fields becomes
                // two copies; null stays null.
                clone.previousMap = (previousMap != null) ? previousMap.Clone() as ZDefenceMapUnsealedSettings : null;
                clone.currentMap = (currentMap != null) ? currentMap.Clone() as ZDefenceMapUnsealedSettings : null;
            }
        }
        #endregion
    }
}
