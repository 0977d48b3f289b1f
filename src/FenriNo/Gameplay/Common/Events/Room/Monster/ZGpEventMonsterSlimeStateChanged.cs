/*
 * A state-changed event that carries a slime state value.
 */
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Dungeon;
using System;

namespace FenriNo.Gameplay.Common.Events.Room.Monster
{
    [Serializable]
    public class ZGpEventMonsterSlimeStateChanged : ZGpEventRoomObjectStateChanged
    {
        //Input data
        public ZSlimeState monsterState;

        /// <summary>
        /// Copies monsterState by assignment. A target of any other type gets nothing, because the
        /// cast yields null.
        /// </summary>
        protected override void DoCloneMembers(ZGpEventRoomObject toObject)
        {
            var gameEvent = toObject as ZGpEventMonsterSlimeStateChanged;
            if (gameEvent != null)
            {
                gameEvent.monsterState = this.monsterState;
            }
        }
    }
}
