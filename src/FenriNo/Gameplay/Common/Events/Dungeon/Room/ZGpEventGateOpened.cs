/*
 * An event holding a room index and a border type; Clone copies both fields, which are its whole
 * state, into a new instance.
 */
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;
using System;

namespace FenriNo.Gameplay.Common.Events.Dungeon.Room
{
    [Serializable]
    public class ZGpEventGateOpened : ZIEvent
    {
        //Input data
        public int roomIndex;
        public ZBorderType borderType;

        public object Clone()
        {
            return new ZGpEventGateOpened
            {
                roomIndex = this.roomIndex,
                borderType = this.borderType
            };
        }
    }
}
