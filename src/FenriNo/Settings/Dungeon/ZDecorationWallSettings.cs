/*
 * Wall decoration that carries a wall style chosen from a nested enum.
 */
using System;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public class ZDecorationWallSettings : ZDecorationBaseSettings
    {
        public enum WallType
        {
            Skull,
            Chain,
            DestroyedSkull,
            DestroyedChain,
        }

        /// <summary>
        /// A new instance starts as Skull, the first enum member and the default value.
        /// </summary>
        public WallType wallType;

        /// <summary>
        /// Only wallType is copied here; the base Clone copies everything else.
        /// </summary>
        protected override ZRoomObjectBaseSettings DoClone()
        {
            var clone = new ZDecorationWallSettings
            {
                wallType = wallType,
            };

            return clone;
        }
    }
}
