using System.Collections.Generic;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    /// <summary>
    /// Gate on one border of the room. It starts closed; the hero passes it to the neighbouring
    /// room only while it is open.
    /// </summary>
    public class ZRoomCellGate : ZRoomCellBase
    {
        public ZBorderType borderType { get; private set; }

        public bool isClosed { get; private set; }

        public ZRoomCellGate(ZBorderType borderType)
        {
            this.borderType = borderType;
            isClosed = true;
        }

        /// <summary>
        /// Reports the opening only when the gate was closed.
        /// </summary>
        public List<ZIEvent> OpenGate()
        {
            var result = new List<ZIEvent>();
            if (isClosed)
            {
                isClosed = false;
                result.Add(new ZGpEventGateOpened { roomIndex = room.index, borderType = borderType });
            }

            return result;
        }

        public List<ZIEvent> CloseGate()
        {
            var result = new List<ZIEvent>();
            if (!isClosed)
            {
                isClosed = true;
                result.Add(new ZGpEventGateClosed { roomIndex = room.index, borderType = borderType });
            }

            return result;
        }
    }
}
