/*
 * Floor cell settings that add a floor type to the shared cell position.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZRoomCellFloorSettings : ZRoomCellBaseSettings
    {
        public ZFloorType floorType;

        /// <summary>
        /// Copies floorType only; the base Clone adds the position.
        /// </summary>
        protected override ZRoomCellBaseSettings DoClone()
        {
            var clone = new ZRoomCellFloorSettings
            {
                floorType = floorType
            };
            return clone;
        }
    }
}
