/*
 * An event with a room index and a list of monster ids. Clone gives the copy its own list, filled
 * by passing each id through Clone().
 */
using System;
using System.Collections.Generic;
using FenriNo.Skeleton.Events;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Common.Events.Dungeon.Room
{
    [Serializable]
    public class ZGpEventInactiveMonstersUpdated : ZIEvent
    {
        public int roomIndex;
        public List<ZGameplayId> inactiveMonstersId;

        public object Clone()
        {
            // A null source list stays null in the clone, and null ids are kept as null entries in
            // the same order.
            var clone = new ZGpEventInactiveMonstersUpdated
            {
                roomIndex = this.roomIndex,
                inactiveMonstersId = this.inactiveMonstersId != null ? new List<ZGameplayId>() : null
            };

            if (this.inactiveMonstersId != null)
            {
                foreach (var id in this.inactiveMonstersId)
                {
                    clone.inactiveMonstersId.Add(id != null ? id.Clone() as ZGameplayId : null);
                }
            }

            return clone;
        }
    }
}
