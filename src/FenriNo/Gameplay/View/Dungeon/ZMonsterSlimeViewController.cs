/*
 * Drives a slime's attack animation from gameplay events. While the view is active, it listens on
 * the "gameplay" bus for slime state changes and copies them into the animator's "attack" bool.
 * Registration follows activity, so an inactive slime ignores state changes, and disposal
 * unregisters as well.
 */
using UnityEngine;
using JalriNor.Skeleton;
using FenriNo.Skeleton.Events;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Settings.Dungeon;
using FenriNo.Common.Managers;

namespace FenriNo.Gameplay.View.Dungeon {
    public class ZMonsterSlimeViewController : ZMonsterBaseViewController<ZMonsterSlimeSettings>,
    ZIEventHandler<ZGpEventMonsterSlimeStateChanged>
    {
        protected override void DoInit (ZMonsterSlimeSettings settings) {
            // Names the game object with the "slime_" prefix followed by its formatted position in
            // the room.
            name = string.Format("slime_{0}", settings.positionInRoom);
        }

        protected override void DoSetActivity () {
            base.DoSetActivity();
            if (isActive) {
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventMonsterSlimeStateChanged>(this);
            }
            else {
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventMonsterSlimeStateChanged>(this);
            }
        }

        protected override void DoDispose () {
            base.DoDispose();

            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventMonsterSlimeStateChanged>(this);
        }

        #region ZIMessageHandler<ZGpEventMonsterSlimeStateChanged> implementation

        public void Handle (ZGpEventMonsterSlimeStateChanged message) {
            // Events go out on a shared bus, so both the object id and the room index must match
            // this slime before the animator is touched.
            if (message.objectId != settings.id || message.roomIndex != _roomViewController.indexInDungeon)
                return;
            // Any state other than ReadyForAttack clears the flag.
            _animator.SetBool("attack", message.monsterState == ZSlimeState.ReadyForAttack);
        }

        #endregion
    }
}
