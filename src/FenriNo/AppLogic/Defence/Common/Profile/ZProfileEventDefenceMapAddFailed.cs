/*
 * Profile event for a failed attempt to add maps, keeping the maps tried and an error text.
 * Cloning copies each map and the error.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceMapAddFailed : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Попытка добавить карты.
        /// </summary>
        public List<ZDefenceMapBaseSettings> maps;
        /// <summary>
        /// Ошибка.
        /// </summary>
        public string error;
        #endregion
        
        #region CTOR
        /// <summary>
        /// Starts with an empty maps list.
        /// </summary>
        public ZProfileEventDefenceMapAddFailed() {
            maps = new List<ZDefenceMapBaseSettings>();
        }
        #endregion

        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapAddFailed;
            if (clone != null) {
                clone.maps = (maps != null) ? new List<ZDefenceMapBaseSettings>() : null;
                // Null or empty error both become string.Empty in the clone, so the clone's error
                // is never null.
                clone.error = string.IsNullOrEmpty(error) ? string.Empty : string.Copy(error);
                if (maps != null) {
                    foreach (var map in maps) {
                        // Each map is cloned separately; null entries, and any whose Clone is not
                        // a map settings object, end up as null.
                        clone.maps.Add(map != null ? map.Clone() as ZDefenceMapBaseSettings : null);
                    }
                }
            }
        }
        #endregion
    }
}
