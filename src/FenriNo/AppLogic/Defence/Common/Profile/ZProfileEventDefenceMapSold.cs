/*
 * Profile event naming a sold map; cloning gives the clone its own copy of the map settings.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceMapSold : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Проданная карта.
        /// </summary>
        public ZDefenceMapBaseSettings map;
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapSold;
            if (clone != null) {
                // A null map, or a Clone result of another type, leaves the clone's map null.
                clone.map = (map != null) ? map.Clone() as ZDefenceMapBaseSettings : null;
            }
        }
        #endregion
    }
}
