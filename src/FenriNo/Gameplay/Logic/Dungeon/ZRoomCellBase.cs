using System.Collections.Generic;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    /// <summary>
    /// One cell of a room's grid and the room objects standing on it. The settings type picks the
    /// cell kind; a hole is no cell at all.
    /// </summary>
    public abstract class ZRoomCellBase
    {
        private List<ZRoomObject> _roomObjects = new List<ZRoomObject>();

        public ZRoom room { get; private set; }

        public ZVector3 roomPosition { get; private set; }

        public ZRoomCellBaseSettings settings { get; private set; }

        /// <summary>
        /// Returns null for a hole, so that the room keeps no cell at its position.
        /// </summary>
        public static ZRoomCellBase Create(ZRoomCellBaseSettings cellSettings, ZRoom room)
        {
            ZRoomCellBase cell = null;

            if (cellSettings is ZRoomCellGateSettings)
            {
                cell = new ZRoomCellGate(((ZRoomCellGateSettings)cellSettings).borderType);
            }
            else if (cellSettings is ZRoomCellFloorSettings)
            {
                cell = new ZRoomCellFloor();
            }
            else if (cellSettings is ZRoomCellWallSettings || cellSettings is ZRoomCellTowerSettings)
            {
                cell = new ZRoomCellWall();
            }

            if (cell != null)
            {
                cell.room = room;
                cell.settings = cellSettings;
                cell.roomPosition = cellSettings.positionInRoom.Clone();
            }

            return cell;
        }

        /// <summary>
        /// A copy of the objects on the cell, so callers may change the list freely.
        /// </summary>
        public List<ZRoomObject> GetRoomObjects()
        {
            return new List<ZRoomObject>(_roomObjects);
        }

        /// <summary>
        /// The object's transform now points at this cell. A null object is ignored.
        /// </summary>
        public void AddRoomObject(ZRoomObject roomObject)
        {
            if (roomObject != null && !_roomObjects.Contains(roomObject))
            {
                _roomObjects.Add(roomObject);
                if (roomObject.transform != null)
                {
                    roomObject.transform.currentCell = this;
                }
            }
        }

        /// <summary>
        /// The object keeps its transform's cell, so a destroyed object still tells where it fell.
        /// </summary>
        public void RemoveRoomObject(ZRoomObject roomObject)
        {
            _roomObjects.Remove(roomObject);
        }
    }
}
