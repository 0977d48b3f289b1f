/*
 * Base for power-up jobs. DoExecute registers for the targets-calculated and used events on the
 * gameplay bus, then runs CoExecute. CoExecute checks that the profile has one power-up, tries to
 * spend it, asks gameplay for the available targets and waits, then hands off to the subclass's
 * DoUse. If no targets come back, it publishes an earn command to return the spent power-up. The
 * answer is _result, or false if the check fails. Subclasses read _targets and _roomViewController
 * and wait on _powerUpUsed, which the used-event handler sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Core;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Common.Managers;
using FenriNo.Gameplay.Common.Events.Bonus;
using FenriNo.Gameplay.Controller;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Skeleton;
using ZEventBus = FenriNo.Common.Messaging.ZEventBus;
using ZCommandBus = FenriNo.Common.Messaging.ZCommandBus;

namespace FenriNo.Common.Jobs.PowerUp
{
    public abstract class ZJobGpPowerUpUse : ZJob<ZAnsSimple>, ZIEventHandler<ZGpEventGpPowerUpAvailableTargetsCalculated>, ZIEventHandler<ZGpEventGpPowerUpUsed>
    {
        /// <summary>
        /// Stays false unless a subclass's DoUse sets it after the used event.
        /// </summary>
        protected bool _result;
        protected bool _powerUpUsed;
        protected bool _targetsCalculated;
        /// <summary>
        /// Ids returned by the targets event; null until that event arrives.
        /// </summary>
        protected List<ZGameplayId> _targets;
        /// <summary>
        /// Room view for the room index named in the targets event.
        /// </summary>
        protected ZRoomViewController _roomViewController;
        
        public abstract ZGpPowerUpType powerUpType { get; }
        
        protected abstract IEnumerator DoUse();
        
        protected ZJobGpPowerUpUse()
        {
        }

        public bool result => _result;

        protected override void DoExecute()
        {
            // Registered before the coroutine starts, so events answering its commands can be
            // received.
            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGpPowerUpAvailableTargetsCalculated>(this);
            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGpPowerUpUsed>(this);

            // Cleared before CoExecute starts, so its waits and those in DoUse block until this
            // run's events arrive.
            _powerUpUsed = false;
            _result = false;
            _targetsCalculated = false;

            StartCoroutine(CoExecute());
        }

        protected override void DoFetch(ZAnsSimple ans)
        {
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGpPowerUpAvailableTargetsCalculated>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGpPowerUpUsed>(this);
        }

        public void Handle(ZGpEventGpPowerUpAvailableTargetsCalculated message)
        {
            _targetsCalculated = true;
            _targets = message.targets;
            // Found by the event's room index on the dungeon view factory's current dungeon.
            _roomViewController = ZNewGlob<ZDungeonViewFactory>.instance.current.GetRoomView(message.roomIndex);
        }

        private IEnumerator CoExecute()
        {            
            var jobCheckEnoughPowerUp = new ZJobCheckEnoughPowerUp(powerUpType, 1);

            // The coroutine resumes only after the check job has finished.
            yield return ScheduleAndWaitJob(jobCheckEnoughPowerUp);

            // On a failed check nothing has been spent and the answer is false.
            if (jobCheckEnoughPowerUp.ans.isSuccessful)
            {
                var jobTrySpentPowerUp = new ZJobTrySpentPowerUp(powerUpType, 1, "gameplay");
                yield return ScheduleAndWaitJob(jobTrySpentPowerUp);

                // If spending fails, control skips to the Fetch below with _result still false.
                if (jobTrySpentPowerUp.ans.isSuccessful)
                {
                    ZGpCmdGpPowerUpGetAvailableTargets command = new ZGpCmdGpPowerUpGetAvailableTargets {powerUpType = powerUpType};
                    ZCommandBus.GetBus("gameplay").Publish(command);
                    // Blocks until Handle receives the targets event.
                    yield return new WaitWhile(() => !_targetsCalculated);

                    // A null list and an empty list both count as no targets.
                    if (_targets != null && _targets.Count > 0)
                    {
                        yield return DoUse();
                    }
                    else
                    {
                        _result = false;
                        // back balance for unused power up
                        var jobTryEarnPowerUp = new ZProfileCmdTryEarnPowerUp {count = 1, powerUpType = powerUpType};
                        ZNewGlob<ZCommandBus>.instance.Publish(jobTryEarnPowerUp);
                    }
                }

                // Reached after DoUse, after the refund, or after a failed spend, each with its
                // own _result.
                Fetch(new ZAnsSimple(_result));
            }
            else
            {
                Fetch(new ZAnsSimple(false));
            }
        }
        
        public void Handle(ZGpEventGpPowerUpUsed message)
        {
            // Used events for other power-up types are ignored, so a Blizzard event cannot release
            // a Hammer job's wait.
            if (message.powerUpType == powerUpType)
            {
                PlayPowerupSfx(message.powerUpType);
                _powerUpUsed = true;
            }
        }

        private void PlayPowerupSfx(ZGpPowerUpType powerupType)
        {
            // Only Blizzard and Hammer have a sound; other types play nothing.
            switch (powerUpType)
            {
                case ZGpPowerUpType.Blizzard:
                    ZNewGlob<ZSfxManager>.instance.Play("blizard_started");
                    break;
                case ZGpPowerUpType.Hammer:
                    ZNewGlob<ZSfxManager>.instance.Play("hammer_used");
                    break;
            }
        }
    }
}
