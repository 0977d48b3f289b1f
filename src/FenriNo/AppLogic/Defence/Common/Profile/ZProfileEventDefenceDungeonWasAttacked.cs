/*
 * Profile event holding the result of an attack on the dungeon; cloning gives the clone its own
 * copy of that result.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceDungeonWasAttacked : ZProfileEvent {
        /// <summary>
        /// Результат атаки.
        /// </summary>
        public ZProfileDataDefenceDungeonResult result;
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceDungeonWasAttacked;
            if (clone != null) {
                // A null result stays null; a Clone returning another type also yields null
                // through the as-cast.
                clone.result = (result != null) ? result.Clone() as ZProfileDataDefenceDungeonResult : null;
            }
        }
        #endregion
    }
}
