/*
 * Drives a monster's on-screen behaviour from gameplay events. The non-generic base holds the
 * serialized actions, the grade selection and the aim hooks. The generic subclass subscribes to
 * the "gameplay" event bus while the monster is active. It turns each matching event into a
 * coroutine that plays a ZAction through _aspectAction and waits for it to finish. Every handler
 * ignores an event unless both its object id and its room index match this monster, so one
 * broadcast animates only the monster it names. SetGrade must run before anything reads _animator,
 * because SetGrade is where the Animator is looked up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Common.Utils.SpriteAnimation;
using FenriNo.Common.View;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Gameplay.Common.Events.Room.Object.Effects;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Logic.Actions;
using JalriNor.Model;
using JalriNor.Skeleton;

namespace FenriNo.Gameplay.View.Dungeon
{
    public abstract class ZMonsterBaseViewController : ZRoomObjectBaseViewController<ZMonsterBaseSettings>
    {
        #region Fields
        
        /// <summary>
        /// If this is left empty in the inspector, the levelViewController property looks the
        /// component up on the same GameObject.
        /// </summary>
        [SerializeField] 
        private ZLevelViewController _levelViewController;
        /// <summary>
        /// Actions the aspect player runs for each kind of event. Subclasses may override the
        /// coroutines that use them.
        /// </summary>
        [SerializeField] 
        protected ZAction _moveAction;
        [SerializeField] 
        protected ZAction _attackAction;
        [SerializeField] 
        protected ZAction _deathAction;
        [SerializeField] 
        protected ZAction _sleepAction;
        [SerializeField] 
        protected ZAction _stopSleepAction;
        [SerializeField] 
        protected ZAction _freezeAction;
        [SerializeField] 
        protected ZAction _stopFreezeAction;
        [SerializeField] 
        protected ZAction _showAimAction;
        [SerializeField] 
        protected ZAction _hideAimAction;
        
        /// <summary>
        /// Passed as the "target" parameter to both the sleep and stop-sleep actions.
        /// </summary>
        [SerializeField] 
        private GameObject _sleepGameObject;
        
        /// <summary>
        /// Assigned only in SetGrade, from the object the level view shows for that grade.
        /// </summary>
        protected Animator _animator;
        
        /// <summary>
        /// Holds the move, attack or death action that is currently playing, so that MoveTo can end
        /// it before starting a new move.
        /// </summary>
        protected ZAction _playedAction;
        protected ZAction _playedSleepAction;
        
        #endregion Fields

        #region Properties
        
        /// <summary>
        /// Lazy lookup: the GetComponent search runs only while the field is null, and the result
        /// is cached for later reads.
        /// </summary>
        protected ZLevelViewController levelViewController
        {
            get
            {
                if (_levelViewController == null)
                {
                    _levelViewController = gameObject.GetComponent<ZLevelViewController>();
                }
                return _levelViewController;
            }
        }
        
        protected GameObject sleepGameObject => _sleepGameObject;
        
        #endregion Properties
        
        #region Public API
        
        public void ShowAim()
        {
            DoShowAim();
        }
        
        public void HideAim()
        {
            DoHideAim();
        }

        /// <summary>
        /// current is read after value is assigned, so the Animator comes from the object the level
        /// view exposes for the new grade. Subclass DoSetGrade runs last and can rely on it.
        /// </summary>
        public void SetGrade(int grade)
        {
            levelViewController.value = grade;
            _animator = levelViewController.current.gameObject.GetComponent<Animator>();
            DoSetGrade(grade);
        }
        
        #endregion Public API
        
        #region Protected API
        
        /// <summary>
        /// The hook is empty at this level, so the generic subclass's call to base.DoInit does
        /// nothing before it dispatches to the typed overload.
        /// </summary>
        protected override void DoInit(ZMonsterBaseSettings settings)
        {
        }
        
        /// <summary>
        /// Moves the content object rather than this GameObject.
        /// </summary>
        protected override void DoSetPosition(Vector3 value)
        {
            _contentGameObject.transform.position = value;
        }
        
        protected virtual void DoShowAim()
        {
        }
        
        protected virtual void DoHideAim()
        {
        }
        
        protected virtual void DoSetGrade(int grade)
        {
        }
        
        #endregion Protected API
    }

    public abstract class ZMonsterBaseViewController<TMonsterSettings> : ZMonsterBaseViewController,
        ZIEventHandler<ZGpEventMonsterMoved>,
        ZIEventHandler<ZGpEventInactiveMonstersUpdated>,
        ZIEventHandler<ZGpEventHeroDamageGot>,
        ZIEventHandler<ZGpEventMonsterDestroyed>,
        ZIEventHandler<ZGpEventActiveMonstersUpdated>, 
        ZIEventHandler<ZGpEventRoomObjectFrozen>,
        ZIEventHandler<ZGpEventRoomObjectDefrosted>,
        ZIEventHandler<ZGpEventRoomObjectFrozenStateChanged>
        where TMonsterSettings : ZMonsterBaseSettings
    {
        #region Protected API

        /// <summary>
        /// Casts the settings to the monster-specific type and forwards them to the typed DoInit.
        /// Settings of a different type throw InvalidCastException.
        /// </summary>
        protected override void DoInit(ZMonsterBaseSettings settings)
        {
            base.DoInit(settings);

            DoInit((TMonsterSettings)settings);
        }
        
        /// <summary>
        /// Registration follows activity: all eight handlers are added when the monster becomes
        /// active and removed when it becomes inactive. Inactive monsters therefore react to no
        /// events.
        /// </summary>
        protected override void DoSetActivity()
        {
            base.DoSetActivity();

            if (isActive)
            {
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventMonsterMoved>(this);
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventHeroDamageGot>(this);
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventMonsterDestroyed>(this);
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventInactiveMonstersUpdated>(this);
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventActiveMonstersUpdated>(this);
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventRoomObjectFrozen>(this);
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventRoomObjectDefrosted>(this);
                ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventRoomObjectFrozenStateChanged>(this);
            }
            else
            {
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventMonsterMoved>(this);
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventHeroDamageGot>(this);
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventMonsterDestroyed>(this);
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventInactiveMonstersUpdated>(this);
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventActiveMonstersUpdated>(this);
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventRoomObjectFrozen>(this);
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventRoomObjectDefrosted>(this);
                ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventRoomObjectFrozenStateChanged>(this);
            }
        }
        
        /// <summary>
        /// Unregisters all eight handlers whatever the activity state, so a disposed controller
        /// receives no more events.
        /// </summary>
        protected override void DoDispose()
        {
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventMonsterMoved>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventHeroDamageGot>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventMonsterDestroyed>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventInactiveMonstersUpdated>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventActiveMonstersUpdated>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventRoomObjectFrozen>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventRoomObjectDefrosted>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventRoomObjectFrozenStateChanged>(this);
        }

        protected override void DoShowAim()
        {
            StartCoroutine(CoShowAim());
        }
        
        protected override void DoHideAim()
        {
            StartCoroutine(CoHideAim());
        }
        
        protected virtual void DoInit(TMonsterSettings settings)
        {
        }
        
        /// <summary>
        /// Unlike the Frozen handler, which uses the default state, this one forwards the event's
        /// new state to the freeze action.
        /// </summary>
        public void Handle(ZGpEventRoomObjectFrozenStateChanged message)
        {
            if (message.objectId == settings.id && message.roomIndex == _roomViewController.indexInDungeon)
            {
                StartCoroutine(CoShowFreeze(message.newState));
            }
        }
        
        public void Handle(ZGpEventMonsterMoved message)
        {
            if (message.objectId == settings.id && message.roomIndex == _roomViewController.indexInDungeon)
            {
                // The room view is fetched from the dungeon factory by the event's room index,
                // which the check above has already matched to this monster's room.
                var roomViewController = ZNewGlob<ZDungeonViewFactory>.instance.current.GetRoomView(message.roomIndex);
                // The event is cast to ZGpEventRoomObjectMoved to read its from and to cells.
                StartCoroutine(MoveTo(roomViewController, ((ZGpEventRoomObjectMoved) message).from, ((ZGpEventRoomObjectMoved) message).to));
            }
        }
        
        public void Handle(ZGpEventHeroDamageGot message)
        {
            if (message.attackerId == settings.id && message.roomIndex == _roomViewController.indexInDungeon)
            {
                StartCoroutine(CoAttack(message));
            }
        }
        
        public void Handle(ZGpEventMonsterDestroyed message)
        {
            if (message.objectId == settings.id && message.roomIndex == _roomViewController.indexInDungeon)
            {
                StartCoroutine(CoDestroy(message));
            }
        }

        public void Handle(ZGpEventInactiveMonstersUpdated message)
        {
            // The event carries a whole list of ids, so the test is membership rather than
            // equality.
            if (message.inactiveMonstersId.Contains(settings.id) && message.roomIndex == _roomViewController.indexInDungeon)
            {
                StartCoroutine(CoSleep(message));
            }
        }
        
        public void Handle(ZGpEventActiveMonstersUpdated message)
        {
            if (message.activeMonstersId.Contains(settings.id) && message.roomIndex == _roomViewController.indexInDungeon)
            {
                StartCoroutine(CoStopSleep());
            }
        }

        public void Handle(ZGpEventRoomObjectFrozen message)
        {
            if (message.objectId == settings.id && message.roomIndex == _roomViewController.indexInDungeon)
            {
                StartCoroutine(CoShowFreeze());
            }
        }
        public void Handle(ZGpEventRoomObjectDefrosted message)
        {
            if (message.objectId == settings.id && message.roomIndex == _roomViewController.indexInDungeon)
            {
                StartCoroutine(CoStopShowFreeze());
            }
        }

        /// <summary>
        /// Ends any action still playing first, so a new move never overlaps an earlier move,
        /// attack or death animation. When roomViewController is null the coroutine ends without
        /// moving.
        /// </summary>
        protected virtual IEnumerator MoveTo(ZRoomViewController roomViewController, ZVector3 from, ZVector3 to)
        {
            if (_playedAction != null)
            {
                _playedAction.End();
                _playedAction = null;
            }
            if (roomViewController != null)
            {
                // Converts the room cell coordinates into world positions, which the move action
                // receives under the from and to keys.
                Vector3 fromVec = roomViewController.GetWorldPosition(from);
                Vector3 toVec = roomViewController.GetWorldPosition(to);
                _playedAction = _aspectAction.PlayAction(_moveAction, new[]
                {
                    new KeyValuePair<string, object>(ZActionKey.from,fromVec),
                    new KeyValuePair<string, object>(ZActionKey.to,toVec)
                });
                yield return this.WaitAction(_playedAction);
                // Clears the slot once the move finishes, so a later MoveTo does not end an action
                // that has already completed.
                _playedAction = null;
            }
        }
        
        protected virtual IEnumerator CoShowAim()
        {
            ZAction showAim = _aspectAction.PlayAction(_showAimAction);
            yield return this.WaitAction(showAim);
        }
        
        protected virtual IEnumerator CoHideAim()
        {
            ZAction showAim = _aspectAction.PlayAction(_hideAimAction);
            yield return this.WaitAction(showAim);
        }
        

        /// <summary>
        /// The frozen-state-changed handler passes the event's state. The Frozen handler relies on
        /// the default.
        /// </summary>
        protected virtual IEnumerator CoShowFreeze(int state = 3)
        {
            ZAction showFreeze = _aspectAction.PlayAction(_freezeAction, new[]
            {
                new KeyValuePair<string, object>(ZActionKey.conditionParam, state)
            });
            yield return this.WaitAction(showFreeze);

        }
        
        protected virtual IEnumerator CoStopShowFreeze()
        {
            ZAction stopFreeze = _aspectAction.PlayAction(_stopFreezeAction);
            yield return this.WaitAction(stopFreeze);
        }

        protected virtual IEnumerator CoStopSleep()
        {
            ZAction stopSleep = _aspectAction.PlayAction(_stopSleepAction, new[]
            {
                new KeyValuePair<string, object>("target", sleepGameObject)
            });
            yield return this.WaitAction(stopSleep);
        }

        protected virtual IEnumerator CoSleep(ZGpEventInactiveMonstersUpdated message)
        {
            _playedSleepAction = _aspectAction.PlayAction(_sleepAction, new[]
            {
                new KeyValuePair<string, object>("target", sleepGameObject)
            });
            yield return this.WaitAction(_playedSleepAction);
        }

        /// <summary>
        /// The attack direction comes from the attacker and target cells and is passed as the
        /// action's condition parameter. The "hero_damaged" sound plays at the start of the attack,
        /// before the animation.
        /// </summary>
        protected virtual IEnumerator CoAttack(ZGpEventRoomObjectDamageGot message)
        {
            var direction = (int)ZVector3.GetDirection(message.attackerPosition, message.targetPosition);

            ZNewGlob<ZSfxManager>.instance.Play("hero_damaged");
            _playedAction = _aspectAction.PlayAction(_attackAction, new[]
            {
                new KeyValuePair<string, object>(ZActionKey.conditionParam, direction)
            });
            yield return this.WaitAction(_playedAction);
        }
        
        /// <summary>
        /// Freeze visuals are cleared first and awaited as a nested coroutine. Only then do the
        /// death sound and the death action start.
        /// </summary>
        protected virtual IEnumerator CoDestroy(ZGpEventMonsterDestroyed message)
        {
            yield return CoStopShowFreeze();
            ZNewGlob<ZSfxManager>.instance.Play("monster_death", false, 0.6f, 0, 0);
            _playedAction = _aspectAction.PlayAction(_deathAction);
            yield return this.WaitAction(_playedAction);
        }
        
        #endregion Protected API
    }
}
