/*
 * Shows the hero and turns the gameplay bus's hero events into on-screen motion. Setup registers
 * it for five event types on the "gameplay" event bus and adds a swipe strategy to the main-game
 * input layer, and StopFollowing undoes both. Move and rotate events become jobs in a queue, and
 * Update starts the next job only once the playing one is fetched, so they play one at a time in
 * arrival order. Damage and death events fire animator triggers at once, outside the queue. The
 * game-finished event sets _isFinishing, which stops swipes from publishing commands, and
 * schedules a finish job that waits on every job known at that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Gameplay.View.Hero.Job;
using FenriNo.Settings.Core;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using FenriNo.Skeleton.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Input;
using JalriNor.Input.Enum;
using JalriNor.Logic.Actions;
using UnityEngine;

namespace FenriNo.Gameplay.View.Hero
{
    /// <summary>
    /// The hero on screen. It turns the player's swipes into swipe commands, and plays the hero's
    /// gameplay events one after another as jobs: turns, steps and, last, the end of the run.
    /// </summary>
    public class ZHeroViewController : MonoBehaviour,
        ZIEventHandler<ZGpEventHeroMoved>,
        ZIEventHandler<ZGpEventHeroRotated>,
        ZIEventHandler<ZGpEventHeroDamageGot>,
        ZIEventHandler<ZGpEventHeroDestroyed>,
        ZIEventHandler<ZGpEventGameFinished>
    {
        /// <summary>
        /// Shortest finger move, in pixels, that counts as a swipe.
        /// </summary>
        public const float swipeMinDistance = 50f;

        /// <summary>
        /// Backing field for current; Awake sets it and OnDestroy clears it only when it still
        /// points at the hero being destroyed.
        /// </summary>
        private static ZHeroViewController _current;

        /// <summary>
        /// The hero on screen, made on first use.
        /// </summary>
        public static ZHeroViewController current
        {
            get
            {
                if (_current == null)
                {
                    // Unity runs Awake inside AddComponent, so _current is already set when this
                    // assignment runs; the serialized fields below stay unassigned on a hero made
                    // this way.
                    _current = new GameObject("hero").AddComponent<ZHeroViewController>();
                }

                return _current;
            }
        }

        [SerializeField]
        private GameObject _contentGameObject;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private ZAspectAction _aspectAction;

        [SerializeField]
        private ZAction _moveAction;

        private ZGameplayModeSettings _gameplayModeSettings;
        private ZTouchStrategySwipe _swipeStrategy;
        /// <summary>
        /// Jobs waiting their turn, in the order their events arrived.
        /// </summary>
        private readonly Queue<ZIJob> _jobs = new Queue<ZIJob>();
        /// <summary>
        /// The job Update started last; null until the first job starts and after Setup.
        /// </summary>
        private ZIJob _playingJob;
        /// <summary>
        /// Set by the game-finished event and cleared only by Setup; while true, OnSwiped publishes
        /// nothing.
        /// </summary>
        private bool _isFinishing;

        public ZHeroSettings settings { get; private set; }

        /// <summary>
        /// Handed to the finish job together with finishAction; both are passed on as they are,
        /// null included.
        /// </summary>
        public Func<ZGpEventGameFinished, IEnumerator> beforeFinishAction { get; set; }

        public Func<ZGpEventGameFinished, ZGameplayModeSettings, IEnumerator> finishAction { get; set; }

        public Animator animator
        {
            get { return _animator; }
        }

        public ZAspectAction aspectAction
        {
            get { return _aspectAction; }
        }

        public ZAction moveAction
        {
            get { return _moveAction; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Vector3 GetWorldPositionFromCell(ZRoomViewController roomViewController, ZVector3 cellPosition)
        {
            return roomViewController.GetWorldPosition(cellPosition);
        }

        /// <summary>
        /// Starts following the run: its gameplay events and the player's swipes. A hero that
        /// followed an earlier run stops following it first.
        /// </summary>
        public void Setup(ZHeroSettings heroSettings, ZGameplayModeSettings gameplayModeSettings)
        {
            // StopFollowing runs first because AddStrategy does not check for duplicates: a second
            // Setup without it would leave the old swipe strategy in the list, and each swipe
            // would then publish two commands.
            StopFollowing();
            settings = heroSettings;
            _gameplayModeSettings = gameplayModeSettings;
            _isFinishing = false;
            // Jobs left over from an earlier run are dropped so that they do not play in the new
            // one.
            _jobs.Clear();
            _playingJob = null;

            var bus = ZEventBus.GetBus("gameplay");
            bus.RegisterHandler<ZGpEventHeroMoved>(this);
            bus.RegisterHandler<ZGpEventHeroRotated>(this);
            bus.RegisterHandler<ZGpEventHeroDamageGot>(this);
            bus.RegisterHandler<ZGpEventHeroDestroyed>(this);
            bus.RegisterHandler<ZGpEventGameFinished>(this);

            // A finger must move at least swipeMinDistance (50 pixels) to count as a swipe.
            _swipeStrategy = new ZTouchStrategySwipe(swipeMinDistance);
            _swipeStrategy.swiped += OnSwiped;
            // The strategy is updated only while the mainGame layer is enabled, and the input
            // manager starts with every layer disabled.
            ZInputManager.instance.AddStrategy(ZInputLayer.mainGame, _swipeStrategy);
        }

        public IEnumerator SetVisible(bool value)
        {
            _contentGameObject.SetActive(value);
            // The object is shown or hidden at once; the yield only makes the caller wait one
            // frame.
            yield return null;
        }

        /// <summary>
        /// Puts the hero on a cell of a room, facing direction, and shows it.
        /// </summary>
        public IEnumerator SetToRoom(ZRoomViewController roomViewController, ZVector3 cellPosition, ZDirection direction)
        {
            position = GetWorldPositionFromCell(roomViewController, cellPosition);
            // The animator's "direction" parameter takes the enum's integer value.
            _animator.SetInteger("direction", (int)direction);
            yield return SetVisible(true);
        }

        public void Handle(ZGpEventHeroMoved message)
        {
            // Only queued here; Update starts the job once the job ahead of it is fetched.
            Enqueue(new ZJobHeroMove(this, message));
        }

        public void Handle(ZGpEventHeroRotated message)
        {
            Enqueue(new ZJobHeroRotate(this, message));
        }

        public void Handle(ZGpEventHeroDamageGot message)
        {
            // Fired straight away, so the damage animation plays over whatever step job is
            // running.
            _animator.SetTrigger("damage");
        }

        public void Handle(ZGpEventHeroDestroyed message)
        {
            _animator.SetTrigger("death");
        }

        /// <summary>
        /// The end waits for every step still to be played. No swipe is taken after it.
        /// </summary>
        public void Handle(ZGpEventGameFinished message)
        {
            _isFinishing = true;
            // A snapshot of the queue at this moment; jobs queued after it are not waited for.
            var jobsToWait = new List<ZIJob>(_jobs);
            jobsToWait.Add(_playingJob);
            var finishJob = new ZJobHeroFinishGame(this, _gameplayModeSettings, message, beforeFinishAction, finishAction, jobsToWait.ToArray());
            // Scheduled directly instead of queued, so Update keeps starting the remaining step
            // jobs while the finish job waits for them.
            finishJob.Schedule();
        }

        private void Awake()
        {
            // The hero that woke last becomes current.
            _current = this;
        }

        private void Update()
        {
            // At most one job starts per frame, and only when nothing has started yet or the
            // playing job reports isFetched.
            if ((_playingJob == null || _playingJob.isFetched) && _jobs.Count > 0)
            {
                _playingJob = _jobs.Dequeue();
                _playingJob.Schedule();
            }
        }

        private void OnDestroy()
        {
            StopFollowing();

            // The check keeps a destroyed extra hero from clearing the reference to a different
            // current hero.
            if (_current == this)
            {
                _current = null;
            }
        }

        private void StopFollowing()
        {
            var bus = ZEventBus.GetBus("gameplay");
            bus.UnRegisterHandler<ZGpEventHeroMoved>(this);
            bus.UnRegisterHandler<ZGpEventHeroRotated>(this);
            bus.UnRegisterHandler<ZGpEventHeroDamageGot>(this);
            bus.UnRegisterHandler<ZGpEventHeroDestroyed>(this);
            bus.UnRegisterHandler<ZGpEventGameFinished>(this);

            // The null check lets StopFollowing run before any Setup, or twice, without touching
            // the input manager.
            if (_swipeStrategy != null)
            {
                ZInputManager.instance.RemoveStrategy(ZInputLayer.mainGame, _swipeStrategy);
                _swipeStrategy = null;
            }
        }

        private void Enqueue(ZIJob job)
        {
            _jobs.Enqueue(job);
        }

        /// <summary>
        /// A swipe right is (1,0), up is (0,1).
        /// </summary>
        private void OnSwiped(Vector2 swipe)
        {
            if (!_isFinishing)
            {
                // Horizontal movement wins whenever x is nonzero, so (0.2, 5) gives Right. Only
                // when x is exactly zero does y decide: positive y gives Up, anything else gives
                // Down, so (0, 0) gives Down.
                ZDirection direction = swipe.x > 0f ? ZDirection.Right
                    : swipe.x < 0f ? ZDirection.Left
                    : swipe.y > 0f ? ZDirection.Up
                    : ZDirection.Down;
                // Only a command goes out on the gameplay command bus; the hero view itself does
                // not move here.
                ZCommandBus.GetBus("gameplay").Publish(new ZGpCmdSwipe { direction = direction });
            }
        }
    }
}
