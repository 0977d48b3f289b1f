/*
 * A destroyed event with an extra isDestroyByExit flag.
 */
using System;
using FenriNo.Gameplay.Common.Events.Room.Object;

namespace FenriNo.Gameplay.Common.Events.Hero
{
    [Serializable]
    public class ZGpEventHeroDestroyed : ZGpEventRoomObjectDestroyed
    {
        //Input data
        public bool isDestroyByExit;

        /// <summary>
        /// Copies the flag only when the target is this type; a target of any other type is left
        /// untouched.
        /// </summary>
        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            var gameEvent = toObject as ZGpEventHeroDestroyed;
            if (gameEvent != null)
            {
                gameEvent.isDestroyByExit = this.isDestroyByExit;
            }
        }
    }
}
