/*
 * Animates a fire-ball cannon obstacle. While active, it listens for two gameplay events filtered
 * by room and by its own id. A fire-prepared event sets the "prepare" trigger. A generated room
 * object whose creator is this cannon fires a shot, playing the generate action and the
 * "cannon_shot" sound. A per-frame coroutine keeps the animator's "direction" integer in step with
 * the settings rotation, and deactivation stops every coroutine and drops both subscriptions.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using JalriNor.Skeleton;
using JalriNor.Logic.Actions;
using FenriNo.Skeleton.Events;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon {
    public class ZObstacleFireBallCannonViewController : ZObstacleBaseViewController<ZObstacleFireBallCanonSettings>,
    ZIEventHandler<ZGpEventRoomObjectGenerated>, ZIEventHandler<ZGpEventObstacleFireBallCanonFirePrepared>
    {
        [SerializeField]
        protected ZAction _fireBallGenerateAction;

        [SerializeField]
        private SkeletonAnimator _skeletonAnimator;

        private Animator _animator;
        private ZDirection _direction;
        /// <summary>
        /// Action of the shot currently playing, or null; a new shot ends it before starting
        /// another.
        /// </summary>
        protected ZAction _playedAction;

        protected override void DoInit (ZObstacleFireBallCanonSettings settings) {
            name = string.Format("fire_ball_cannon_{0}", settings.positionInRoom);
            if (_skeletonAnimator != null) {
                // The Animator is looked up on the skeleton animator's game object, and stays null
                // when no skeleton animator is assigned.
                _animator = _skeletonAnimator.gameObject.GetComponent<Animator>();
            }
            // Direction is set only here from the settings; nothing else in this class writes it.
            _direction = settings.rotation;
        }

        protected override void DoSetActivity () {
            base.DoSetActivity();
            if (isActive) {
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventRoomObjectGenerated>(this);
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventObstacleFireBallCanonFirePrepared>(this);
                StartCoroutine(CoUpdate());
            }
            else {
                // StopAllCoroutines also halts a shot in progress, leaving _playedAction set; the
                // next CoCreateBall ends it.
                StopAllCoroutines();
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventRoomObjectGenerated>(this);
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventObstacleFireBallCanonFirePrepared>(this);
            }
        }

        protected override void DoDispose () {
            StopAllCoroutines();
            base.DoDispose();

            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventRoomObjectGenerated>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventObstacleFireBallCanonFirePrepared>(this);
        }

        #region ZIMessageHandler<ZGpEventRoomObjectGenerated> implementation

        public void Handle (ZGpEventRoomObjectGenerated message) {
            if (message.roomIndex != _roomViewController.indexInDungeon) return;
            // Matching is on creatorId, so the cannon fires for each room object recorded as
            // created by it.
            if (message.creatorId == settings.id) {
                StartCoroutine(CoCreateBall());
            }
        }

        #endregion

        #region ZIMessageHandler<ZGpEventObstacleFireBallCanonFirePrepared> implementation

        public void Handle (ZGpEventObstacleFireBallCanonFirePrepared message) {
            if (message.roomIndex != _roomViewController.indexInDungeon) return;
            if (message.objectId == settings.id) {
                StartCoroutine(CoPrepare());
            }
        }

        #endregion

        #region Corutines

        private IEnumerator CoCreateBall () {
            // A shot still in flight is ended before the new one starts.
            if (_playedAction != null) {
                _playedAction.End();
                _playedAction = null;
            }

            // The trigger, the generate action and the sound all start within the same frame.
            _animator.SetTrigger("fire");

            _playedAction = _aspectAction.PlayAction(_fireBallGenerateAction, "target", contentGameObject);
            ZNewGlob<ZSfxManager>.instance.Play("cannon_shot");
            yield return this.WaitAction(_playedAction);
            _playedAction = null;
        }

        private IEnumerator CoPrepare () {
            // Setting the trigger is the whole work; the yield only makes this a coroutine.
            _animator.SetTrigger("prepare");

            yield return null;
        }

        private IEnumerator CoUpdate () {
            while (isActive) {
                // Writes the direction only when the animator is initialized and its current value
                // differs.
                if (_animator.isInitialized && (int)_direction != _animator.GetInteger("direction")) {
                    _animator.SetInteger("direction", (int)_direction);
                }
                yield return null;
            }
        }

        #endregion
    }
}
