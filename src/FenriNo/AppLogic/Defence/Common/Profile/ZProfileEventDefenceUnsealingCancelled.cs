using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    /// <summary>
    /// Logs a cancelled unsealing together with how long it had run.
    /// </summary>
    [Serializable]
    public class ZProfileEventDefenceUnsealingCancelled : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Запечатанная карта, для которой была отменена разблокировка.
        /// ВНИМАНИЕ: НЕ СОДЕРЖИТ НАКОПЛЕННОЙ ДОЛГОВЕЧНОСТИ.
        /// </summary>
        public ZDefenceMapSealedSettings map;
        /// <summary>
        /// Прошедшее время разблокировки.
        /// </summary>
        public TimeSpan elapsedTime;
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceUnsealingCancelled;
            if (clone != null) {
                clone.map = (map != null) ? map.Clone() as ZDefenceMapSealedSettings : null;
                // TimeSpan is a value type, so elapsedTime is copied, not shared.
                clone.elapsedTime = elapsedTime;
            }
        }
        #endregion
    }
}
