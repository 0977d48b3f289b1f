using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    /// <summary>
    /// Генерируется при изменении слота разблокировки. 
    /// Разница с <see cref="ZProfileEventDefenceMapUnsealedSlotsUpdated"/> в том, что 
    /// может хранить данные, связанные с разблокировкой.
    /// </summary>
    [Serializable]
    public class ZProfileEventDefenceMapUnsealingSlotUpdated : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Новые данные разблокировки.
        /// </summary>
        public ZProfileDataDefenceUnsealing unsealingData;
        #endregion

        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapUnsealingSlotUpdated;
            if (clone != null) {
                // unsealingData is copied through its own Clone, which also copies its map
                // settings and reduction list. A null value stays null.
                clone.unsealingData = (unsealingData != null) ? unsealingData.Clone() as ZProfileDataDefenceUnsealing : null;
            }
        }
        #endregion
    }
}
