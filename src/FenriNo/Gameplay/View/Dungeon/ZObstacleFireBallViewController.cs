/*
 * Shows a fire ball obstacle that faces one of four directions and slides between room cells. Init
 * enables only the child matching the settings rotation, makes it the content object, then
 * subscribes to obstacle-moved events. Each matching event converts the from and to cells to world
 * positions through the room view and plays the move action between them. The subscription lasts
 * from init to disposal, independent of activity.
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
    public class ZObstacleFireBallViewController : ZObstacleBaseViewController<ZObstacleFireBallSettings>,
    ZIEventHandler<ZGpEventObstacleMoved> {
        [SerializeField]
        protected ZAction _moveAction;

        [Space(2f), Header("Direction content"), SerializeField]
        private GameObject _rightDirectionContent;

        [SerializeField]
        private GameObject _leftDirectionContent;

        [SerializeField]
        private GameObject _upDirectionContent;

        [SerializeField]
        private GameObject _downDirectionContent;

        /// <summary>
        /// Move action in progress, or null once it finishes or is replaced.
        /// </summary>
        protected ZAction _playedAction;

        protected override void DoInit (ZObstacleFireBallSettings settings) {
            name = string.Format("fire_ball_{0}", settings.positionInRoom);

            // Exactly one of the four children stays visible for a known rotation; any other value
            // hides all four.
            _rightDirectionContent.SetActive(settings.rotation == ZDirection.Right);
            _leftDirectionContent.SetActive(settings.rotation == ZDirection.Left);
            _upDirectionContent.SetActive(settings.rotation == ZDirection.Up);
            _downDirectionContent.SetActive(settings.rotation == ZDirection.Down);

            // For a rotation outside these four cases, _contentGameObject keeps its earlier value.
            switch (settings.rotation) {
                case ZDirection.Right:
                _contentGameObject = _rightDirectionContent;
                break;
                case ZDirection.Left:
                _contentGameObject = _leftDirectionContent;
                break;
                case ZDirection.Up:
                _contentGameObject = _upDirectionContent;
                break;
                case ZDirection.Down:
                _contentGameObject = _downDirectionContent;
                break;
            }

            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventObstacleMoved>(this);
        }

        protected override void DoDispose () {
            base.DoDispose();

            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventObstacleMoved>(this);
        }

        #region ZIMessageHandler<ZGpEventObstacleMoved> implementation

        public void Handle (ZGpEventObstacleMoved message) {
            if (message.roomIndex != _roomViewController.indexInDungeon) return;
            if (message.objectId == settings.id) {
                // The room view is fetched from the current dungeon by the event's room index,
                // which the check above already tied to this obstacle's room.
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
            // Without a room view, the coroutine only cancels the previous move and finishes.
            if (roomViewController != null) {
                var p1 = roomViewController.GetWorldPosition(from);
                var p2 = roomViewController.GetWorldPosition(to);
                // The action receives world positions under the from and to keys instead of a
                // target object.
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
