/*
 * Profile event for a failed attempt to cancel unsealing, with the sealed map and error text;
 * cloning copies both.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceUnsealingCancelFailed : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Запечатанная карта, для которой была попытка отменить разблокировку.
        /// ВНИМАНИЕ: НЕ СОДЕРЖИТ ДОЛГОВЕЧНОСТИ.
        /// </summary>
        public ZDefenceMapSealedSettings map;
        /// <summary>
        /// Ошибка.
        /// </summary>
        public string error;
        #endregion

        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceUnsealingCancelFailed;
            if (clone != null) {
                // The sealed map is cloned through its own Clone; null stays null.
                clone.map = (map != null) ? map.Clone() as ZDefenceMapSealedSettings : null;
                // Null or empty error becomes string.Empty, so the clone's error is never null.
                clone.error = string.IsNullOrEmpty(error) ? string.Empty : string.Copy(error);
            }
        }
        #endregion
    }
}
