/*
 * Moves a poison obstacle between room cells in response to gameplay events. It subscribes to
 * obstacle-moved events at init and unsubscribes at disposal. An event matching both its id and
 * its room has its from and to cells converted to world positions through the current dungeon's
 * room view. The move action is then played between them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalriNor.Skeleton;
using JalriNor.Logic.Actions;
using FenriNo.Skeleton.Events;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon {
    public class ZObstaclePoisonViewController : ZObstacleBaseViewController<ZObstaclePoisonSettings>,
    ZIEventHandler<ZGpEventObstacleMoved> {
        [SerializeField]
        private ZAction _moveAction;

        /// <summary>
        /// Move action in progress, or null; a new move ends it before starting.
        /// </summary>
        protected ZAction _playedAction;

        protected override void DoInit (ZObstaclePoisonSettings settings) {
            name = string.Format("poison_{0}", settings.positionInRoom);
            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventObstacleMoved>(this);
        }

        protected override void DoDispose () {
            base.DoDispose();

            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventObstacleMoved>(this);
        }

        #region ZIMessageHandler<ZGpEventObstacleMoved> implementation

        public void Handle (ZGpEventObstacleMoved message) {
            if (message.objectId == settings.id && message.roomIndex == _roomViewController.indexInDungeon) {
                // The room view is looked up again by index in the current dungeon instead of
                // reusing the one this view holds.
                var roomViewController = ZDungeonViewFactory.instance.current.GetRoomView(message.roomIndex);
                StartCoroutine(MoveTo(roomViewController, message.from, message.to));
            }
        }

        #endregion

        #region Corutines

        private IEnumerator MoveTo (ZRoomViewController roomViewController,  ZVector3 from, ZVector3 to) {
            // An unfinished move is ended so the new one starts from the event's from cell.
            if (_playedAction != null) {
                _playedAction.End();
                _playedAction = null;
            }
            // Without a room view, the coroutine ends after cancelling the previous move.
            if (roomViewController != null) {
                var p1 = roomViewController.GetWorldPosition(from);
                var p2 = roomViewController.GetWorldPosition(to);
                _playedAction = _aspectAction.PlayAction(_moveAction, new[] {
                    new KeyValuePair<string, object>(ZActionKey.from, p1),
                    new KeyValuePair<string, object>(ZActionKey.to, p2) });
                yield return this.WaitAction(_playedAction);
                _playedAction = null;
            }
        }

        #endregion
    }
}
