/*
 * Provides shared obstacle view behavior. The non-generic base fixes the settings type to obstacle
 * settings, and the generic layer casts those settings to the concrete type before handing them to
 * subclasses. Init also subscribes to obstacle-destroyed events on the "gameplay" bus. When an
 * event matches this obstacle's id and room, the serialized destroy action is played on the
 * content object.
 */
using System.Collections;
using UnityEngine;
using JalriNor.Skeleton;
using JalriNor.Logic.Actions;
using FenriNo.Skeleton.Events;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon {
    public abstract class ZObstacleBaseViewController : ZRoomObjectBaseViewController<ZObstacleBaseSettings> {
        protected abstract override void DoInit (ZObstacleBaseSettings settings);
    }

    public abstract class ZObstacleBaseViewController<TObstacleSettings> : ZObstacleBaseViewController,
    ZIEventHandler<ZGpEventObstacleDestroyed>
    where TObstacleSettings : ZObstacleBaseSettings
    {
        [SerializeField]
        protected ZAction _destroyAction;

        protected override void DoInit (ZObstacleBaseSettings settings) {
            // Settings of another type make this cast throw; the call resolves to the typed
            // virtual overload that subclasses override.
            DoInit((TObstacleSettings)settings);
            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventObstacleDestroyed>(this);
        }

        protected override void DoDispose () {
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventObstacleDestroyed>(this);
        }

        #region ZIMessageHandler<ZGpEventObstacleDestroyed> implementation

        public void Handle (ZGpEventObstacleDestroyed message) {
            try {
                if (message.objectId == settings.id && message.roomIndex == _roomViewController.indexInDungeon) {
                    StartCoroutine(CoDestroy());
                }
            }
            catch (System.Exception ex) {
                throw ex;
            }
        }

        protected virtual void DoInit (TObstacleSettings settings) {
            
        }

        #endregion

        #region Corutines

        private IEnumerator CoDestroy () {
            var action = _aspectAction.PlayAction(_destroyAction, "target", contentGameObject);
            // The coroutine ends only after the destroy action reports completion.
            yield return this.WaitAction(action);
        }

        #endregion
    }
}
