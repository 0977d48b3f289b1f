/*
 * Tower cell settings that pick one of three tower kinds from a nested enum.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZRoomCellTowerSettings : ZRoomCellBaseSettings
    {
        public enum TowerType
        {
            Big,
            Small,
            Fire,
        }

        /// <summary>
        /// A new tower starts as Big, the first enum member.
        /// </summary>
        public TowerType towerType;

        /// <summary>
        /// Copies towerType only; the base Clone adds the position afterwards.
        /// </summary>
        protected override ZRoomCellBaseSettings DoClone()
        {
            var clone = new ZRoomCellTowerSettings
            {
                towerType = towerType,
            };
            return clone;
        }
    }
}
