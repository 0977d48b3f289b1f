/*
 * A destroyed event that also carries a position.
 */
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Core;
using System;

namespace FenriNo.Gameplay.Common.Events.Room.Obstacle
{
    [Serializable]
    public class ZGpEventObstacleDestroyed : ZGpEventRoomObjectDestroyed
    {
        //Input data
        public ZVector3 position;

        /// <summary>
        /// A null position stays null, otherwise the target takes position.Clone(). Nothing is
        /// copied when the target is another type.
        /// </summary>
        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            var gameEvent = toObject as ZGpEventObstacleDestroyed;
            if (gameEvent != null)
            {
                gameEvent.position = this.position != null ? this.position.Clone() : null;
            }
        }
    }
}
