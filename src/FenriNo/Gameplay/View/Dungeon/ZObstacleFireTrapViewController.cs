/*
 * Shows a fire trap in one of three states, each a separate child object; setting state enables
 * that state's child and disables the others. Init maps On, Prepare and Off to their children and
 * starts in Off. While the view is active, state-change events for this trap in this room drive
 * the state. Disposal unsubscribes and empties the map.
 */
using System.Collections.Generic;
using UnityEngine;
using JalriNor.Skeleton;
using FenriNo.Skeleton.Events;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon {
    public class ZObstacleFireTrapViewController : ZObstacleBaseViewController<ZObstacleFireTrapSettings>,
    ZIEventHandler<ZGpEventObstacleFireTrapStateChanged> {
        [SerializeField]
        private GameObject _onStateGameObject;

        [SerializeField]
        private GameObject _prepareStateGameObject;

        [SerializeField]
        private GameObject _offStateGameObject;

        private ZFireTrapState _state;
        /// <summary>
        /// Built in DoInit; the state setter iterates it, so state must not be set before init.
        /// </summary>
        private Dictionary<ZFireTrapState, GameObject> _stateGameObjects;

        public ZFireTrapState state {
            get {
                return _state;
            }
            set {
                _state = value;
                // A state missing from the map leaves every child disabled.
                foreach (var kvp in _stateGameObjects) {
                    if (kvp.Key == _state) {
                        kvp.Value.SetActive(true);
                    }
                    else {
                        kvp.Value.SetActive(false);
                    }
                }
            }
        }

        protected override void DoInit (ZObstacleFireTrapSettings settings) {
            name = string.Format("fire_trap_{0}", settings.positionInRoom);
            _stateGameObjects = new Dictionary<ZFireTrapState, GameObject> ();
            _stateGameObjects[ZFireTrapState.On] = _onStateGameObject;
            _stateGameObjects[ZFireTrapState.Prepare] = _prepareStateGameObject;
            _stateGameObjects[ZFireTrapState.Off] = _offStateGameObject;
            // Assigning through the property rather than the field makes the Off child the only
            // visible one from the start.
            state = ZFireTrapState.Off;
        }

        protected override void DoSetActivity () {
            base.DoSetActivity();
            if (isActive) {
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventObstacleFireTrapStateChanged>(this);
            }
            else {
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventObstacleFireTrapStateChanged>(this);
            }
        }

        protected override void DoDispose () {
            base.DoDispose();

            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventObstacleFireTrapStateChanged>(this);
            // Cleared after unsubscribing, so a later state assignment would toggle nothing.
            _stateGameObjects.Clear();
        }

        #region ZIEventHandler<ZGpEventObstacleFireTrapStateChanged> implementation

        public void Handle (ZGpEventObstacleFireTrapStateChanged message) {
            if (message.roomIndex != _roomViewController.indexInDungeon) return;
            if (message.objectId == settings.id) {
                state = message.fireTrapState;
            }
        }

        #endregion
    }
}
