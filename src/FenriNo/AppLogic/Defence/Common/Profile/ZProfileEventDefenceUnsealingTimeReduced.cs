/*
 * Time-reduction event tied to the sealed map being unsealed, extending the inherited time-reduced
 * event with that map.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceUnsealingTimeReduced : ZProfileEventTimeReduced {
        #region FIELDS
        /// <summary>
        /// Разлокируемая карта.
        /// </summary>
        public ZDefenceMapSealedSettings unsealingMap;
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            // The base copy runs first, so inherited reduction fields reach the clone before this
            // class adds its map.
            base.DoCloneMembers(toObject);
            var clone = toObject as ZProfileEventDefenceUnsealingTimeReduced;
            if (clone != null) {
                // A null map, or a Clone of another type, leaves the clone's map null.
                clone.unsealingMap = (unsealingMap != null) ? unsealingMap.Clone() as ZDefenceMapSealedSettings : null;
            }
        }
        #endregion
    }
}
