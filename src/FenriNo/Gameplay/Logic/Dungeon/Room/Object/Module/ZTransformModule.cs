/*
 * Keeps a room object's cell and facing and changes them. Move moves the object from its cell to
 * the target cell and notifies it, and Rotate sets the facing. Both return the event that
 * describes the change.
 */
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Core;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
    public class ZTransformModule : ZRoomObjectModuleBase<ZRoomObject>
    {
        public ZRoomCellBase currentCell { get; set; }
        
        /// <summary>
        /// Read through currentCell, so a cell must be assigned before this is used.
        /// </summary>
        public ZVector3 positionInRoom => currentCell.roomPosition;

        public ZDirection rotation { get; set; }

        public ZTransformModule(ZRoomCellBase startCell, ZDirection direction = ZDirection.Up)
        {
            currentCell = startCell;
            rotation = direction;
        }

        public ZIEvent Move(ZRoomCellBase targeCell)
        {
            // Built before the object leaves its cell, while currentCell still refers to the cell
            // it starts from.
            ZGpEventRoomObjectMoved moveEvent = ZGpEventFactory.ConstructMoveEvent(roomObject, targeCell);
            
            if (roomObject.transform.currentCell != null)
            {
                roomObject.transform.currentCell.RemoveRoomObject(roomObject);
            }
            
            targeCell.AddRoomObject(roomObject);

            roomObject.RoomObjectMoved(moveEvent);
            return moveEvent;
        }

        public ZIEvent Rotate(ZDirection rotationDirection)
        {
            // Built before the new facing is stored.
            ZGpEventRoomObjectRotated rotateEvent = ZGpEventFactory.ConstructRotateEvent(roomObject, rotationDirection);
            
            roomObject.transform.rotation = rotationDirection;
            
            return rotateEvent;
        }
    }
}
