/*
 * Profile event recording a switch of the defended map: the start time, the map index, a copy of
 * the map's settings and the events that followed. DoCloneMembers gives a clone its own copies of
 * the map and of each nested event.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceActiveMapChanged : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Время начала защиты.
        /// </summary>
        public DateTime timestamp;
        /// <summary>
        /// Индекс карты, которую начали обороняться.
        /// </summary>
        public int indexMap;
        /// <summary>
        /// Снимок карты, которую начали обороняться.
        /// </summary>
        public ZDefenceMapUnsealedSettings initialMap;
        /// <summary>
        /// Список событий, произошедших на карте за время защиты.
        /// </summary>
        public List<ZProfileEvent> events;
        #endregion
        
        
        #region CTOR
        /// <summary>
        /// Starts with an empty events list, so adding to a newly built event never meets null.
        /// </summary>
        public ZProfileEventDefenceActiveMapChanged() {
            events = new List<ZProfileEvent>();
        }
        #endregion
        
        #region ZProfileEvent
        /// <summary>
        /// If toObject is not of this type, the as-cast yields null and nothing is copied, with no
        /// error.
        /// </summary>
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceActiveMapChanged;
            if (clone != null) {
                clone.timestamp = timestamp;
                clone.indexMap = indexMap;
                clone.initialMap = (initialMap != null) ? initialMap.Clone() as ZDefenceMapUnsealedSettings : null;
                // A null events list stays null in the clone; otherwise a fresh list is filled, so
                // editing the clone's list leaves the original untouched.
                clone.events = (events != null) ? new List<ZProfileEvent>() : null;
                if (events != null) {
                    foreach (var pveEvent in events) {
                        // Each nested event is cloned through its own Clone, keeping order and
                        // null entries; two entries holding the same instance become two separate
                        // copies.
                        clone.events.Add((pveEvent != null) ? pveEvent.Clone() as ZProfileEvent : null);
                    }
                }
            }
        }
        #endregion
    }
}
