/*
 * A state-changed event that carries a thorn trap state value.
 */
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Dungeon;
using System;

namespace FenriNo.Gameplay.Common.Events.Room.Obstacle
{
    [Serializable]
    public class ZGpEventObstacleThornTrapStateChanged : ZGpEventRoomObjectStateChanged
    {
        //Input data
        public ZThornTrapState thornTrapState;

        /// <summary>
        /// Copies thornTrapState by assignment. A target of any other type gets nothing, because
        /// the cast yields null.
        /// </summary>
        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            var gameEvent = toObject as ZGpEventObstacleThornTrapStateChanged;
            if (gameEvent != null)
            {
                gameEvent.thornTrapState = this.thornTrapState;
            }
        }
    }
}
