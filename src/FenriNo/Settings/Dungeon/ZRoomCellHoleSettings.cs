/*
 * Hole cell settings with no fields beyond the position in the room.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZRoomCellHoleSettings : ZRoomCellBaseSettings
    {
        /// <summary>
        /// The empty initializer leaves only the position, which the base Clone copies.
        /// </summary>
        protected override ZRoomCellBaseSettings DoClone()
        {
            var clone = new ZRoomCellHoleSettings
            {
            };
            return clone;
        }
    }
}
