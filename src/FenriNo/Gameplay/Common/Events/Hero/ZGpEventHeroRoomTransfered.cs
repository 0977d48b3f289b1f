/*
 * A room-object event recording a move between rooms, with the source and destination room indices
 * and positions.
 */
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Core;
using System;

namespace FenriNo.Gameplay.Common.Events.Hero
{
    [Serializable]
    public class ZGpEventHeroRoomTransfered : ZGpEventRoomObject
    {
        //Input data
        public int fromRoomIndex;
        public ZVector3 fromPosition;
        public int toRoomIndex;
        public ZVector3 toPosition;

        /// <summary>
        /// The indices are copied by value. Each position goes through Clone() when set and stays
        /// null when not. Nothing is copied if the target is another type.
        /// </summary>
        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            var gameEvent = toObject as ZGpEventHeroRoomTransfered;
            if (gameEvent != null)
            {
                gameEvent.fromRoomIndex = this.fromRoomIndex;
                gameEvent.fromPosition = this.fromPosition != null ? this.fromPosition.Clone() : null;
                gameEvent.toRoomIndex = this.toRoomIndex;
                gameEvent.toPosition = this.toPosition != null ? this.toPosition.Clone() : null;
            }
        }
    }
}
