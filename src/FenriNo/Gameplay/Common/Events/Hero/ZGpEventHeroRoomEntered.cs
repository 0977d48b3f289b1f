/*
 * A room-object event that carries a start position in the room.
 */
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Core;
using System;

namespace FenriNo.Gameplay.Common.Events.Hero
{
    [Serializable]
    public class ZGpEventHeroRoomEntered : ZGpEventRoomObject
    {
        public ZVector3 roomPositionStart;

        /// <summary>
        /// A null position stays null, otherwise the target takes roomPositionStart.Clone().
        /// Nothing is copied when the target is another type.
        /// </summary>
        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            var gameEvent = toObject as ZGpEventHeroRoomEntered;
            if (gameEvent != null)
            {
                gameEvent.roomPositionStart = this.roomPositionStart != null ? this.roomPositionStart.Clone() : null;
            }
        }
    }
}
