/*
 * Room layout settings: an id, a size, start positions, grid cells and placed objects, with a
 * Clone that copies all of them deeply.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZRoomSettings : ZIClonable<ZRoomSettings>
    {
        public ZGameplayId id;
        public ZVector3 size;
        public List<ZVector3> startPositions;
        public List<ZRoomCellBaseSettings> cells;
        public List<ZRoomObjectBaseSettings> objects;

        /// <summary>
        /// Each new room gets a fresh id and three empty lists; size is left unset.
        /// </summary>
        public ZRoomSettings()
        {
            id = ZGameplayId.newId;

            startPositions = new List<ZVector3>();
            cells = new List<ZRoomCellBaseSettings>();
            objects = new List<ZRoomObjectBaseSettings>();
        }

        public ZRoomSettings Clone()
        {
            var clone = new ZRoomSettings();

            // The id is copied over the one made by the constructor, so the clone keeps the same
            // id.
            clone.id = id;
            // The null-conditional clone leaves size null when the source has none.
            clone.size = size?.Clone();

            // Each start position is cloned, so none may be null.
            foreach (ZVector3 startPosition in startPositions)
            {
                clone.startPositions.Add(startPosition.Clone());
            }

            // Each cell clones itself through its own subclass, so its concrete type is kept.
            foreach (var cell in cells)
            {
                clone.cells.Add(cell.Clone());
            }

            clone.objects = new List<ZRoomObjectBaseSettings>();
            // Object Clone keeps the id and replaces default components, so cloned objects match
            // their sources.
            foreach (ZRoomObjectBaseSettings obj in objects)
            {
                clone.objects.Add(obj.Clone());
            }

            return clone;
        }
    }
}
