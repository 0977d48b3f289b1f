/*
 * A state-changed event that carries a fire trap state value.
 */
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Dungeon;
using System;

namespace FenriNo.Gameplay.Common.Events.Room.Obstacle
{
    [Serializable]
    public class ZGpEventObstacleFireTrapStateChanged : ZGpEventRoomObjectStateChanged
    {
        //Input data
        public ZFireTrapState fireTrapState;

        /// <summary>
        /// Copies fireTrapState by assignment. A target of any other type gets nothing, because the
        /// cast yields null.
        /// </summary>
        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            var gameEvent = toObject as ZGpEventObstacleFireTrapStateChanged;
            if (gameEvent != null)
            {
                gameEvent.fireTrapState = this.fireTrapState;
            }
        }
    }
}
