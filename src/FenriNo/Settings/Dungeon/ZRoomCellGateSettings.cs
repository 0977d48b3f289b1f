/*
 * Gate cell settings that add a border type to the shared cell position.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZRoomCellGateSettings : ZRoomCellBaseSettings
    {
        public ZBorderType borderType;
        
        /// <summary>
        /// Copies borderType only; the base Clone sets positionInRoom on the returned instance.
        /// </summary>
        protected override ZRoomCellBaseSettings DoClone()
        {
            var clone = new ZRoomCellGateSettings
            {
                borderType = borderType,
            };
            
            return clone;
        }
    }
}
