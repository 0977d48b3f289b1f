/*
 * An event with a room index and a list of danger cell settings. Clone gives the copy its own
 * list, filled by passing each cell through Clone().
 */
using System;
using System.Collections.Generic;
using FenriNo.Skeleton.Events;
using FenriNo.Settings.Hero;

namespace FenriNo.Gameplay.Common.Events.Dungeon.Room
{
    [Serializable]
    public class ZGpEventDangerousCellsUpdated : ZIEvent
    {
        public int roomIndex;
        public List<ZDangerCellSettings> dangerousCells;

        public object Clone()
        {
            // A null source list stays null in the clone, and null cells are kept as null entries
            // in the same order.
            var clone = new ZGpEventDangerousCellsUpdated
            {
                roomIndex = this.roomIndex,
                dangerousCells = this.dangerousCells != null ? new List<ZDangerCellSettings>() : null
            };

            if (this.dangerousCells != null)
            {
                foreach (var cell in this.dangerousCells)
                {
                    clone.dangerousCells.Add(cell != null ? cell.Clone() as ZDangerCellSettings : null);
                }
            }

            return clone;
        }
    }
}
