/*
 * Profile event carrying the new list of sealed maps in the inventory; cloning copies the list map
 * by map.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    /// <summary>
    /// Генерируется при изменении списка карт в запечатанном инвентаре.
    /// </summary>
    [Serializable]
    public class ZProfileEventDefenceMapsSealedUpdated : ZProfileEvent {
        /// <summary>
        /// Новый список карт в инвентаре.
        /// </summary>
        public List<ZDefenceMapSealedSettings> maps;
        
        #region CTOR
        /// <summary>
        /// The list starts empty for a newly built event.
        /// </summary>
        public ZProfileEventDefenceMapsSealedUpdated() {
            maps = new List<ZDefenceMapSealedSettings>();
        }
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapsSealedUpdated;
            if (clone != null) {
                // A null list stays null; otherwise a new list is made, so the clone and original
                // never share it.
                clone.maps = (maps != null) ? new List<ZDefenceMapSealedSettings>() : null;
                if (maps != null) {
                    foreach (var map in maps) {
                        // Each map is cloned on its own; null entries and Clone results of another
                        // type become null.
                        clone.maps.Add(map != null ? map.Clone() as ZDefenceMapSealedSettings : null);
                    }
                }
            }
        }
        #endregion
    }
}
