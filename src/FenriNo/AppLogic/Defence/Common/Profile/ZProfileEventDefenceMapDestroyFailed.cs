/*
 * Profile event for a failed map destruction, keeping the map tried and the error text; cloning
 * copies both.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceMapDestroyFailed : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Попытка уничтожить.
        /// </summary>
        public ZDefenceMapBaseSettings map;
        /// <summary>
        /// Ошибка.
        /// </summary>
        public string error;
        #endregion

        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapDestroyFailed;
            if (clone != null) {
                // The map is cloned through its own Clone; null stays null.
                clone.map = (map != null) ? map.Clone() as ZDefenceMapBaseSettings : null;
                // Null or empty error turns into string.Empty, never null.
                clone.error = string.IsNullOrEmpty(error) ? string.Empty : string.Copy(error);
            }
        }
        #endregion
    }
}
