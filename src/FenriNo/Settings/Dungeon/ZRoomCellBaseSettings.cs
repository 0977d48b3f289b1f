/*
 * Abstract base for room grid cells that share a position and are cloned by a template method.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.Settings.Dungeon
{
    [Serializable]
    public abstract class ZRoomCellBaseSettings : ZIClonable<ZRoomCellBaseSettings>
    {
        public ZVector3 positionInRoom;

        /// <summary>
        /// Subclasses return a fresh instance that already carries their own fields; the position
        /// is set afterwards by Clone.
        /// </summary>
        protected abstract ZRoomCellBaseSettings DoClone();

        #region ZIClonable implementation

        public ZRoomCellBaseSettings Clone()
        {
            ZRoomCellBaseSettings clone = DoClone();
            // The position is cloned, not shared, and must be non-null at this point.
            clone.positionInRoom = positionInRoom.Clone();
            return clone;
        }

        #endregion
    }
}
