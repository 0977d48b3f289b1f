/*
 * Runs the ritual part of the server profile. A set of totem slots (ritual.slotIds) inside a
 * larger orb container moves through the states WaitingOrb, Filling, Melting, Stolen, InProgress,
 * Completed and Cancelled. Each command or event handler changes the shared profile data in
 * _dataProvider, collects a list of profile events and publishes them. ChangeState writes the
 * state and also re-registers the melting commands, so the dispatcher only holds the melting
 * commands that fit the new state. DoSetup must run before DoBegin, because it loads the settings
 * and check tables that DoBegin reads; DoCleanup undoes the registrations.
 */
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Common.Settings;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Settings.Ext;
using FenriNo.AppLogic.Ritual.Common;
using JalriNor.Global;
using FenriNo.Settings.UnlockConditions;
using System;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.AppLogic.League.Common;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Profile.Commands;
using FenriNo.Profile.Events;
using FenriNo.Settings;

namespace FenriNo.AppLogic.Ritual.Server.Profile
{
    #region partial by Ritual

    public class ZProfileSystemRitual :
        ZProfileSystemT<ZProfileData>,
        ZICommandHandler<ZProfileCmdRitualOrbSteal>,
        ZICommandHandler<ZProfileCmdTryEarnOrb>,
        ZICommandHandler<ZProfileCmdOrbDestroy>,
        ZICommandHandler<ZProfileCmdRitualMeltingStart>,
        ZICommandHandler<ZProfileCmdRitualMeltingUpdate>,
        ZICommandHandler<ZProfileCmdRitualMeltingTimeReduce>,
        ZICommandHandler<ZProfileCmdOrbsSwap>,
        ZICommandHandler<ZProfileCmdOrbSet>,
        ZICommandHandler<ZProfileCmdUnlockOrbSlot>,
        ZIEventHandler<ZProfileEventLevelChanged>,
        ZIEventHandler<ZProfileEventLeagueRewardsConsumed>
    {
        /// <summary>
        /// Duration and gem cost of the current ritual. DoSetup and StartRitual pick it from the
        /// total-orb table. When a resumed ritual has already run past the table duration,
        /// StartRitual replaces it with a longer, newly built value.
        /// </summary>
        private ZRitualSettings _currentSettings = null;
        /// <summary>
        /// Table that maps the ritual's total orb value to ritual settings. It is loaded once in
        /// DoSetup and queried again on every StartRitual.
        /// </summary>
        private ZRitualTotalOrbTableSettings _ritualTotalOrbTableSettings;
        /// <summary>
        /// Unlock conditions keyed by slot id. RegisterUnlockingHandlers assigns it and
        /// UnRegisterUnlockingHandlers sets it back to null, so the unlocking code only works
        /// between setup and cleanup.
        /// </summary>
        private ZOrbSlotsUnlockSettings _orbSlotsUnlockSettings = null;
        /// <summary>
        /// Maps a concrete condition type to its check method, found by exact GetType lookup.
        /// CheckLockedSlots leaves locked any slot whose condition type has no entry here.
        /// </summary>
        private Dictionary<Type, Func<ZIUnlockCondition, bool>> _unlockCheckMethods = null;

        /// <summary>
        /// Only acts while Melting; in any other state it publishes an empty list. It empties and
        /// unlocks the stolen slot and records that slot and the time. While Stolen and InProgress,
        /// later OrbSet and OrbsSwap calls compare against that slot, and StartRitual uses the time
        /// to grow pauseTime.
        /// </summary>
        public void Handle(ZProfileCmdRitualOrbSteal message)
        {
            var events = new List<ZProfileEvent>();
            if (_dataProvider.data.ritual.state == ZProfileDataRitual.State.Melting)
            {
                // The sum is taken before the slot is emptied so the event can report both values.
                // For example, if the container sums to 8 and the stolen slot held 5, the event
                // carries old 8 and new 3.
                var oldSumOrbValue = _dataProvider.data.ritual.orbsContainer.Sum();

                var slot = _dataProvider.data.ritual.orbsContainer.GetSlot(message.slotId);
                // The slot is unlocked here; StartRitual locks every totem slot again when the
                // ritual continues.
                slot.locked = false;
                slot.orbValue = 0;
                
                var sumOrbValue = _dataProvider.data.ritual.orbsContainer.Sum();
                events.Add(new ZProfileEventOrbsSumChanged {slotId = slot.id, oldValue = oldSumOrbValue, newValue = sumOrbValue});
                
                _dataProvider.data.ritual.stolenSlotId = slot.id;
                _dataProvider.data.ritual.interruptedTime = message.time;
                // Moving to Stolen leaves only the melting-update command registered, so start and
                // time-reduce commands stop being handled until the stolen slot is filled again.
                events.AddRange(ChangeState(ZProfileDataRitual.State.Stolen, "Orb was stolen"));
                events.Add(
                    new ZProfileEventRitualInterrupted
                    {
                        stoleSlotId = slot.id,
                        interruptedTime = _dataProvider.data.ritual.interruptedTime,
                    });
            }

            base.PublishEvents(events);
        }
        
        /// <summary>
        /// Places an earned orb in one of three ways. If a totem slot is empty, a random empty slot
        /// gets the orb. Otherwise the smallest orb in an unlocked slot is replaced when it is
        /// smaller than the earned one. Otherwise the earned orb itself is destroyed.
        /// </summary>
        public void Handle(ZProfileCmdTryEarnOrb message)
        {
            // Only the totem slots listed in ritual.slotIds are searched for empty ones.
            var emptySlotIds = _dataProvider.data.ritual.orbsContainer.GetEmptySlots(_dataProvider.data.ritual.slotIds);
            if (emptySlotIds.Count > 0)
            {
                var rndIndex = ZRandomUtility.Range(0, emptySlotIds.Count);
                // The OrbSet handler is called directly, not through the dispatcher, so its state
                // transitions run and its events are published as part of this command.
                Handle(new ZProfileCmdOrbSet {slotId = emptySlotIds[rndIndex], value = message.value});
                return;
            }
            
            // Example: unlocked slots hold 4 and 7 and the earned orb is 6, so the slot with 4 is
            // destroyed and refilled with 6. If the earned orb were 3, the last branch would
            // destroy it instead.
            var unlockedSlotWithMinOrb = _dataProvider.data.ritual.orbsContainer.GetUnlockedSlotWithMinOrb();
            var currentValue = _dataProvider.data.ritual.orbsContainer.GetSlot(unlockedSlotWithMinOrb).orbValue;
            
            if (currentValue < message.value)
            {
                // Destroy runs before set so the destroy event reports the replaced value; OrbSet
                // then sees that slot at 0 as its old value.
                Handle(new ZProfileCmdOrbDestroy {slotId = unlockedSlotWithMinOrb, orbValue = currentValue});
                Handle(new ZProfileCmdOrbSet {slotId = unlockedSlotWithMinOrb, value = message.value});
                return;
            }

            // A slot id of -1 marks an orb that never entered a slot: no slot is written, but the
            // destroy event is still published.
            Handle(new ZProfileCmdOrbDestroy {slotId = -1, orbValue = message.value});
        }

        /// <summary>
        /// Only the slot value is cleared. The ritual state is not re-evaluated here and no
        /// sum-changed event is emitted, unlike in the OrbSet handler.
        /// </summary>
        public void Handle(ZProfileCmdOrbDestroy message)
        {
            if (message.slotId > -1)
            {
                _dataProvider.data.ritual.orbsContainer.GetSlot(message.slotId).orbValue = 0;
            }
            
            PublishEvents(new ZProfileEvent[] { new ZProfileEventOrbDestroyed
            {
                slotId = message.slotId,
                orbValue = message.orbValue,
            } });
        }
        
        /// <summary>
        /// Called once from DoSetup. If there is no command dispatcher, nothing is registered and
        /// these commands are never routed here.
        /// </summary>
        private void RegisterConsumeHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdOrbDestroy>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTryEarnOrb>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdRitualOrbSteal>(this);
            }
        }

        private void UnRegisterConsumeHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdOrbDestroy>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTryEarnOrb>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdRitualOrbSteal>(this);
            }
        }
        
        #endregion
        
        #region MeltingBy Ritual

        /// <summary>
        /// The total orb value already stored in the profile picks _currentSettings, so that
        /// CheckMeltingStatus in DoBegin can measure the progress of a ritual restored from saved
        /// data. All three melting commands are registered here; the ChangeState call in
        /// CheckMeltingStatus then narrows them to the current state.
        /// </summary>
        protected override void DoSetup()
        {
            _ritualTotalOrbTableSettings = ZSettingsManager.instance.GetSettings<ZRitualTotalOrbTableSettings>();
            var totalRitualOrb = _dataProvider.data.ritual.GetTotalRitualOrb();
            _currentSettings = _ritualTotalOrbTableSettings.GetRitualSettings(totalRitualOrb);
            RegisterConsumeHandlers();
            RegisterMeltingHandlers();
            RegisterMovementsHandlers();
            // Besides registering handlers, this also loads _orbSlotsUnlockSettings and builds
            // _unlockCheckMethods, which CheckLockedSlots in DoBegin depends on.
            RegisterUnlockingHandlers();
        }

        /// <summary>
        /// UnRegisterUnlockingHandlers clears _unlockCheckMethods, which is only created during
        /// setup, so cleanup expects DoSetup to have run first.
        /// </summary>
        protected override void DoCleanup()
        {
            UnRegisterConsumeHandlers();
            UnRegisterMeltingHandlers();
            UnRegisterMovementsHandlers();
            UnRegisterUnlockingHandlers();
        }

        protected override void DoBegin()
        {
            // Slot unlocking runs first; CheckMeltingStatus then completes an overdue ritual and
            // settles the state and registrations.
            CheckLockedSlots();
            CheckMeltingStatus();
        }

        /// <summary>
        /// Returns events instead of publishing them, so callers can chain several transitions into
        /// one published batch. Each state registers its own set of melting commands: Filling and
        /// InProgress get update and start; Melting gets update and time-reduce; Stolen gets update
        /// only; WaitingOrb, Completed and Cancelled get none, and those three also unlock the
        /// totem slots and clear reductions.
        /// </summary>
        List<ZProfileEvent> ChangeState(ZProfileDataRitual.State newState, string reason = "")
        {
            var events = new List<ZProfileEvent>();
            
            // All melting commands are removed first, so registrations from the previous or an
            // intermediate state, such as Cancelled before WaitingOrb, do not carry over.
            UnRegisterMeltingHandlers();
            
            var oldState = _dataProvider.data.ritual.state;
            switch (newState)
            {
                case ZProfileDataRitual.State.WaitingOrb:
                case ZProfileDataRitual.State.Completed:
                case ZProfileDataRitual.State.Cancelled:
                    for (int i = 0; i < _dataProvider.data.ritual.slotIds.Count; i++)
                    {
                        var slot = _dataProvider.data.ritual.orbsContainer.GetSlot(_dataProvider.data.ritual.slotIds[i]);
                        slot.locked = false;
                        events.Add(new ZProfileEventOrbSlotUpdated {slotId = slot.id, orbValue = slot.orbValue});
                    }

                    // Dropping the stored time reductions means the next ritual starts without any
                    // of them.
                    _dataProvider.data.ritual.reduceList.Clear();
                    break;
                case ZProfileDataRitual.State.Filling:
                case ZProfileDataRitual.State.InProgress:
                    _commandDispatcher.RegisterHandler<ZProfileCmdRitualMeltingUpdate>(this);
                    _commandDispatcher.RegisterHandler<ZProfileCmdRitualMeltingStart>(this);
                    break;
                case ZProfileDataRitual.State.Melting:
                    _commandDispatcher.RegisterHandler<ZProfileCmdRitualMeltingUpdate>(this);
                    _commandDispatcher.RegisterHandler<ZProfileCmdRitualMeltingTimeReduce>(this);
                    break;
                case ZProfileDataRitual.State.Stolen:
                    _commandDispatcher.RegisterHandler<ZProfileCmdRitualMeltingUpdate>(this);
                    break;
            }

            // The old state was read before this assignment, so the state-changed event, always
            // last in the list, reports both states.
            _dataProvider.data.ritual.state = newState;
            events.Add(new ZProfileEventRitualStateChanged()
            {
                oldState = oldState,
                newState = _dataProvider.data.ritual.state,
                reason = reason,
            });
            return events;
        }

        /// <summary>
        /// Registered only in Filling and InProgress; StartRitual tells a fresh start apart from a
        /// continuation by the current state.
        /// </summary>
        public void Handle(ZProfileCmdRitualMeltingStart message)
        {
            PublishEvents(StartRitual());
        }

        /// <summary>
        /// Progress comes from the ritual data, measured against _currentSettings at the current
        /// time. When it reaches 1, the ritual completes first, and the completion counts as forced
        /// if any time reduction was stored. Because of that order, the update event already
        /// reports the post-completion state and the reset pause time.
        /// </summary>
        public void Handle(ZProfileCmdRitualMeltingUpdate message)
        {
            var events = new List<ZProfileEvent>();
            var currentTime = ZTimeManager.instance.nowUtc;
            var progress = _dataProvider.data.ritual.GetMeltingProgress(currentTime, _currentSettings);
            if (progress >= 1.0f)
            {
                events.AddRange(CompleteRitual(_dataProvider.data.ritual.reduceList.Count > 0));
            }
            events.Add(new ZProfileEventRitualMeltingUpdated
            {
                duration = _currentSettings.duration,
                startTime = _dataProvider.data.ritual.ritualStartTime,
                state = _dataProvider.data.ritual.state,
                pauseTime = _dataProvider.data.ritual.pauseTime,
                reduceList = _dataProvider.data.ritual.reduceList,
                progress = progress,
            });
            PublishEvents(events);
        }
        
        public void Handle(ZProfileCmdRitualMeltingTimeReduce message)
        {
            var events = new List<ZProfileEvent>();
            // Only a melting ritual accepts reductions. In any other state a failure event echoes
            // the transaction id, so the sender can match the rejection to its request.
            if (_dataProvider.data.ritual.state == ZProfileDataRitual.State.Melting)
            {
                var reduceInfo = new ZProfileEventRitualMeltingTimeReduced
                {
                    value = message.value,
                    reason = message.reason,
                    transactionId = message.transactionId,
                    gemsValue = message.gemsValue,
                };

                // The published event object itself is kept in reduceList. StartRitual sums the
                // values in it when a stolen ritual continues, and its Count decides whether a
                // completion is reported as forced.
                _dataProvider.data.ritual.reduceList.Add(reduceInfo);
                events.Add(reduceInfo);
            }
            else
            {
                events.Add(new ZProfileEventRitualMeltingTimeReduceFailed()
                {
                    transactionId = message.transactionId,
                    error = "Cannot reduce time, because melting process is not executing"
                });
            }
            
            PublishEvents(events);
        }
        
        private void RegisterMeltingHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdRitualMeltingStart>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdRitualMeltingUpdate>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdRitualMeltingTimeReduce>(this);
            }
        }

        private void UnRegisterMeltingHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdRitualMeltingStart>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdRitualMeltingUpdate>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdRitualMeltingTimeReduce>(this);
            }
        }

        /// <summary>
        /// Locks every totem slot, then takes one of two paths. From Filling it starts a new
        /// ritual. From any other state, such as InProgress after the stolen slot is refilled, it
        /// continues the existing ritual and keeps its start time and reductions.
        /// </summary>
        List<ZProfileEvent> StartRitual()
        {
            var events = new List<ZProfileEvent>();
            for (int i = 0; i < _dataProvider.data.ritual.slotIds.Count; i++)
            {
                var slot = _dataProvider.data.ritual.orbsContainer.GetSlot(_dataProvider.data.ritual.slotIds[i]);
                slot.locked = true;
            }

            if (_dataProvider.data.ritual.state == ZProfileDataRitual.State.Filling)
            {
                _dataProvider.data.ritual.ritualStartTime = ZTimeManager.instance.nowUtc;
                _dataProvider.data.ritual.pauseTime = TimeSpan.Zero;
                _dataProvider.data.ritual.reduceList.Clear();
                _dataProvider.data.ritual.interruptedTime = DateTime.MinValue;
                var totalRitualOrb = _dataProvider.data.ritual.GetTotalRitualOrb();
                // The settings are chosen from the orb total at start time; DoSetup picks them the
                // same way on load.
                _currentSettings = _ritualTotalOrbTableSettings.GetRitualSettings(totalRitualOrb);
                events.Add(new ZProfileEventRitualMeltingStarted()
                {
                    duration = _currentSettings.duration,
                    gemsToComplete = _currentSettings.gems,
                    ritualIndex = _dataProvider.data.ritual.ritualIndex,
                    startTime = _dataProvider.data.ritual.ritualStartTime,
                    pauseTime = _dataProvider.data.ritual.pauseTime,
                    reducedList = _dataProvider.data.ritual.reduceList,
                });
                events.AddRange(ChangeState(ZProfileDataRitual.State.Melting, "Ritual was started"));
                // A table entry with zero duration completes at once, so this one list holds the
                // start, the change to Melting and the full completion sequence ending in
                // WaitingOrb.
                if (_currentSettings.duration.Ticks == 0)
                {
                    events.AddRange(CompleteRitual());
                }
            }
            else
            {
                // The time spent stolen is added to the pause. Example: stolen at 10:00 and
                // resumed at 10:05 adds five minutes to pauseTime.
                _dataProvider.data.ritual.pauseTime += ZTimeManager.instance.nowUtc - _dataProvider.data.ritual.interruptedTime;
                var totalRitualOrb = _dataProvider.data.ritual.GetTotalRitualOrb();
                var originalRitialSettings = _ritualTotalOrbTableSettings.GetRitualSettings(totalRitualOrb);

                var sumReducedTime = _dataProvider.data.ritual.reduceList.Sum(x => x.value.Ticks);
                // This value is the effective elapsed melting time: now minus start, minus all
                // reductions, minus pause. Example: start 10:00, now 10:50, reductions 10 min and
                // pause 5 min gives 35 min, which is over a 30 min table duration, so the duration
                // becomes 36 min.
                var remainingTime = ZTimeManager.instance.nowUtc - _dataProvider.data.ritual.ritualStartTime - TimeSpan.FromTicks(sumReducedTime) - _dataProvider.data.ritual.pauseTime;
                // Extending the duration to one minute past the elapsed time keeps the resumed
                // ritual from counting as already finished.
                if (remainingTime > originalRitialSettings.duration)
                {
                    _currentSettings = new ZRitualSettings()
                    {
                        duration =  remainingTime + TimeSpan.FromMinutes(1),
                        gems = originalRitialSettings.gems,
                    };
                }
                else
                {
                    _currentSettings = originalRitialSettings;
                }
                
                events.Add(new ZProfileEventRitualMeltingStarted()
                {
                    duration = _currentSettings.duration,
                    gemsToComplete = _currentSettings.gems,
                    ritualIndex = _dataProvider.data.ritual.ritualIndex,
                    startTime = _dataProvider.data.ritual.ritualStartTime,
                    pauseTime = _dataProvider.data.ritual.pauseTime,
                    reducedList = _dataProvider.data.ritual.reduceList,
                });
                events.AddRange(ChangeState(ZProfileDataRitual.State.Melting, "Ritual was continued"));
            }

            return events;
        }

        /// <summary>
        /// The reported duration is now minus start plus pause, capped at the settings duration.
        /// Example: 20 minutes elapsed plus 5 minutes pause gives 25 minutes, under a 30 minute
        /// cap. The state passes through Completed, which clears reductions, before ending in
        /// WaitingOrb, so two state-changed events are emitted.
        /// </summary>
        List<ZProfileEvent> CompleteRitual(bool isForcedCompleted = false)
        {
            var events = new List<ZProfileEvent>();

            var duration = ZTimeManager.instance.nowUtc - _dataProvider.data.ritual.ritualStartTime + _dataProvider.data.ritual.pauseTime;
            duration = duration < _currentSettings.duration ? duration : _currentSettings.duration;
            
            // At least two totem slot ids must exist. Both values are read before the ritual
            // data's CompleteRitual changes the container, so the event can show the inputs next
            // to the result.
            var leftValueBeforeComplete = _dataProvider.data.ritual.orbsContainer.GetSlot(_dataProvider.data.ritual.slotIds[0]).orbValue;
            var rightValueBeforeComplete = _dataProvider.data.ritual.orbsContainer.GetSlot(_dataProvider.data.ritual.slotIds[1]).orbValue;
            
            var orbValue = _dataProvider.data.ritual.CompleteRitual(_dataProvider.data.ritual.orbsContainer);

            events.AddRange(ChangeState(ZProfileDataRitual.State.Completed, "Ritual was finished"));
            _dataProvider.data.ritual.reduceList.Clear();
            _dataProvider.data.ritual.pauseTime = TimeSpan.Zero;

            // The index is raised before the event is built, so the completion event carries the
            // new index.
            _dataProvider.data.ritual.ritualIndex++;
            events.Add(new ZProfileEventRitualCompleted()
            {
                leftOrbValue = leftValueBeforeComplete,
                rightOrbValue = rightValueBeforeComplete,
                orbValue = orbValue,
                isForcedCompleted = isForcedCompleted,
                ritualIndex = _dataProvider.data.ritual.ritualIndex,
                duration = duration,
            });

            // ChangeState to Completed already emitted slot updates; this loop emits them again
            // after the state change.
            for (int i = 0; i < _dataProvider.data.ritual.slotIds.Count; i++)
            {
                var slot = _dataProvider.data.ritual.orbsContainer.GetSlot(_dataProvider.data.ritual.slotIds[i]);
                slot.locked = false;
                events.Add(new ZProfileEventOrbSlotUpdated{slotId = slot.id, orbValue = slot.orbValue});
            }

            // The ritual ends in WaitingOrb whether or not the totem slots are empty after
            // completion.
            events.AddRange(ChangeState(ZProfileDataRitual.State.WaitingOrb, "Ritual was finished"));

            return events;
        }

        /// <summary>
        /// Runs at begin. It completes a ritual whose progress reached 1 while offline, then turns
        /// Cancelled or Completed into WaitingOrb or Filling, depending on whether a totem slot is
        /// empty.
        /// </summary>
        private void CheckMeltingStatus()
        {
            var events = new List<ZProfileEvent>();
            var progress = _dataProvider.data.ritual.GetMeltingProgress(ZTimeManager.instance.nowUtc, _currentSettings);
            if (progress >= 1.0f)
            {
                events.AddRange(CompleteRitual(_dataProvider.data.ritual.reduceList.Count > 0));
            }
                
            PublishEvents(events);
            if (_dataProvider.data.ritual.state == ZProfileDataRitual.State.Cancelled
                || _dataProvider.data.ritual.state == ZProfileDataRitual.State.Completed)
            {
                if (HasEmptySlots())
                {
                    // The state is written directly, without an event; the ChangeState call below
                    // then applies the registrations for it.
                    _dataProvider.data.ritual.state = ZProfileDataRitual.State.WaitingOrb;
                }
                else
                {
                    _dataProvider.data.ritual.state = ZProfileDataRitual.State.Filling;
                }
            }
            // The returned events are discarded, so no state-changed event is published here. Only
            // the handler registration and, for WaitingOrb, the slot unlock and reduction clear
            // take effect.
            ChangeState(_dataProvider.data.ritual.state);
        }

        #endregion
        
        #region Movements

        /// <summary>
        /// Swaps two slot values and reports the values after the swap. State changes depend on
        /// whether totem slots were involved; a swap between two non-totem slots leaves Melting,
        /// Stolen and InProgress unchanged.
        /// </summary>
        public void Handle(ZProfileCmdOrbsSwap message)
        {
            var events = new List<ZProfileEvent>();
            
            var fromOrbSlot = _dataProvider.data.ritual.orbsContainer.GetSlot(message.fromSlotId);
            var toOrbSlot = _dataProvider.data.ritual.orbsContainer.GetSlot(message.toSlotId);
            var temp = fromOrbSlot.orbValue;
            
            fromOrbSlot.orbValue = toOrbSlot.orbValue;
            toOrbSlot.orbValue = temp;

            events.Add(new ZProfileEventOrbsSwapped
            {
                fromSlotIndex = message.fromSlotId,
                fromOrbValue = fromOrbSlot.orbValue,
                toSlotIndex = message.toSlotId,
                toOrbValue = toOrbSlot.orbValue,
            });

            // Emptiness is checked after the swap, so it reflects the new slot contents.
            var hasAnyEmptySlot = HasEmptySlots();

            switch (_dataProvider.data.ritual.state)
            {
                case ZProfileDataRitual.State.WaitingOrb:
                    if (!hasAnyEmptySlot)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Filling, "Final orb was set to totem"));
                    }
                    break;
                case ZProfileDataRitual.State.Filling:
                    if (hasAnyEmptySlot)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.WaitingOrb, "Final orb was unset from totem"));
                    }
                    break;
                case ZProfileDataRitual.State.Melting:
                    // Any swap that touches a totem slot cancels melting, even a swap between two
                    // totem slots. The Cancelled state is passed through at once, leaving two
                    // state-changed events.
                    bool meltingHasChanged =
                        _dataProvider.data.ritual.slotIds.Contains(fromOrbSlot.id) ||
                        _dataProvider.data.ritual.slotIds.Contains(toOrbSlot.id);

                    if (meltingHasChanged)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Cancelled, "Unified orb was swapped from totem"));
                        
                        if (hasAnyEmptySlot)
                        {
                            events.AddRange(ChangeState(ZProfileDataRitual.State.WaitingOrb, "Final orb was unset from totem"));
                        }
                        else
                        {
                            events.AddRange(ChangeState(ZProfileDataRitual.State.Filling, "Orb was swapped"));
                        }
                    }
                    
                    break;
                case ZProfileDataRitual.State.Stolen:
                    // Because && binds tighter than ||, this is true only when a totem slot other
                    // than the stolen one is on either side. Example: totem slots 1 and 2 with
                    // slot 2 stolen; a swap from slot 5 into 2 is not a change and leads to
                    // InProgress.
                    bool stateHasChanged =
                        _dataProvider.data.ritual.slotIds.Contains(fromOrbSlot.id) && _dataProvider.data.ritual.stolenSlotId != fromOrbSlot.id ||
                        _dataProvider.data.ritual.slotIds.Contains(toOrbSlot.id) && toOrbSlot.id != _dataProvider.data.ritual.stolenSlotId;

                    if (stateHasChanged)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Cancelled, "Unified orb was swapped from totem"));
                        events.AddRange(ChangeState(ZProfileDataRitual.State.WaitingOrb, "Unified orb was swapped from totem"));
                    }
                    else if (toOrbSlot.id == _dataProvider.data.ritual.stolenSlotId)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.InProgress, "Final orb was set to totem"));
                    }
                    break;
                case ZProfileDataRitual.State.InProgress:
                    // While InProgress, touching another totem slot cancels the ritual and drops
                    // back to Filling. Moving an orb out so that a totem slot is empty again, such
                    // as out of the refilled stolen slot, returns the ritual to Stolen.
                    stateHasChanged =
                        _dataProvider.data.ritual.slotIds.Contains(fromOrbSlot.id) && _dataProvider.data.ritual.stolenSlotId != fromOrbSlot.id ||
                        _dataProvider.data.ritual.slotIds.Contains(toOrbSlot.id) && toOrbSlot.id != _dataProvider.data.ritual.stolenSlotId;

                    if (stateHasChanged)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Cancelled, "Unified orb was swapped from totem"));
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Filling, "Orb was swapped"));
                    }
                    else if (hasAnyEmptySlot)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Stolen, "Unified orb was swapped from totem"));
                    }
                    break;
            }
            
            PublishEvents(events);
        }

        /// <summary>
        /// Sets any value, including 0, which empties the slot. The OrbSet event is always emitted;
        /// the sum event only when the total changed, so setting 5 over 5 emits just the OrbSet
        /// event. The transitions follow the swap handler but are keyed to a single slot.
        /// </summary>
        public void Handle(ZProfileCmdOrbSet message)
        {
            var events = new List<ZProfileEvent>();

            var oldSumOrbValue = _dataProvider.data.ritual.orbsContainer.Sum();

            var slot = _dataProvider.data.ritual.orbsContainer.GetSlot(message.slotId);
            var oldOrbValue = slot.orbValue;
            slot.orbValue = message.value;
            
            var sumOrbValue = _dataProvider.data.ritual.orbsContainer.Sum();
            
            if (sumOrbValue != oldSumOrbValue)
            {
                events.Add(new ZProfileEventOrbsSumChanged {slotId = slot.id, oldValue = oldSumOrbValue, newValue = sumOrbValue});
            }
                
            events.Add(new ZProfileEventOrbSet
            {
                slotId = message.slotId,
                oldOrbValue = oldOrbValue,
                orbValue = slot.orbValue,
            });

            var hasAnyEmptySlot = HasEmptySlots();
            
            switch (_dataProvider.data.ritual.state)
            {
                case ZProfileDataRitual.State.WaitingOrb:
                    if (!hasAnyEmptySlot)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Filling, "Final orb was set to totem"));
                    }
                    break;
                case ZProfileDataRitual.State.Filling:
                    if (hasAnyEmptySlot)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.WaitingOrb, "Final orb was unset from totem"));
                    }
                    break;
                case ZProfileDataRitual.State.Melting:
                    // Any write to a totem slot cancels melting, even one that leaves its value
                    // unchanged.
                    bool meltingHasChanged =
                        _dataProvider.data.ritual.slotIds.Contains(message.slotId);
                        
                    if (meltingHasChanged)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Cancelled, "Final orb was unset from totem"));

                        if (hasAnyEmptySlot)
                        {
                            events.AddRange(ChangeState(ZProfileDataRitual.State.WaitingOrb, "Final orb was unset from totem"));
                        }
                        else
                        {
                            events.AddRange(ChangeState(ZProfileDataRitual.State.Filling, "Orb was reset"));
                        }
                    }
                    break;
                case ZProfileDataRitual.State.Stolen:
                    // While Stolen, writing the stolen slot moves to InProgress. Writing any other
                    // totem slot cancels the ritual and returns to WaitingOrb; writes outside the
                    // totem change nothing.
                    bool stateHasChanged =
                        message.slotId == _dataProvider.data.ritual.stolenSlotId;
                    if (stateHasChanged)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.InProgress, "Final orb was set to totem"));
                    }
                    else if (_dataProvider.data.ritual.slotIds.Contains(message.slotId))
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Cancelled, "Unified orb was unset from totem"));
                        events.AddRange(ChangeState(ZProfileDataRitual.State.WaitingOrb, "Unified orb was unset from totem"));
                    }
                    break;
                case ZProfileDataRitual.State.InProgress:
                    // While InProgress, writes to the stolen slot keep the state; writes to other
                    // totem slots cancel and return to Filling.
                    stateHasChanged =
                        _dataProvider.data.ritual.slotIds.Contains(message.slotId) && message.slotId != _dataProvider.data.ritual.stolenSlotId;
                        
                    if (stateHasChanged)
                    {
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Cancelled, "Unified orb was unset from totem"));
                        events.AddRange(ChangeState(ZProfileDataRitual.State.Filling, "Orb was reset"));
                    }
                    break;
            }

            PublishEvents(events);
        }
        
        private void RegisterMovementsHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdOrbSet>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdOrbsSwap>(this);
            }
        }

        private void UnRegisterMovementsHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdOrbSet>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdOrbsSwap>(this);
            }
        }
        
        /// <summary>
        /// Checks only the totem slots. A value of zero or below counts as empty; with no totem
        /// slot ids it returns false.
        /// </summary>
        private bool HasEmptySlots()
        {
            bool hasEmptySlot = false;

            foreach (var slotId in _dataProvider.data.ritual.slotIds)
            {
                var slot = _dataProvider.data.ritual.orbsContainer.GetSlot(slotId);
                if (slot.orbValue <= 0)
                {
                    hasEmptySlot = true;
                    break;
                }
            }

            return hasEmptySlot;
        }
        #endregion
        
        #region Unlocking Orb Slots

        /// <summary>
        /// UnlockSlot emits nothing for a slot that is already unlocked, so repeating this command
        /// has no effect.
        /// </summary>
        public void Handle(ZProfileCmdUnlockOrbSlot message)
        {
            PublishEvents(UnlockSlot(message.slotId));
        }
        
        /// <summary>
        /// Only locked slots with a level condition are checked. Each unlocks once the required
        /// level is at or below the new level; for example, required 10 and new level 12 unlocks
        /// it.
        /// </summary>
        public void Handle(ZProfileEventLevelChanged message)
        {
            var events = new List<ZProfileEvent>();
            
            var slotsToUnlock = GetSlotsToUnlock<ZReachLevelUnlockCondition>();
            foreach (int slotId in slotsToUnlock)
            {
                var reachLevelCondition = _orbSlotsUnlockSettings.slotsConditions[slotId] as ZReachLevelUnlockCondition;
                
                if (reachLevelCondition != null && reachLevelCondition.value <= message.newValue)
                {
                    events.AddRange(UnlockSlot(slotId));
                }
            }
            
            PublishEvents(events);
        }

        /// <summary>
        /// A slot unlocks only when its condition names the league whose rewards were consumed,
        /// that league allows promotion, and the rank is within playersToPromote. For example, with
        /// 3 promoted players rank 2 unlocks and rank 4 does not. CheckLockedSlots at begin uses a
        /// different rule, the current league id.
        /// </summary>
        public void Handle(ZProfileEventLeagueRewardsConsumed message)
        {
            var events = new List<ZProfileEvent>();
            
            var slotsToUnlock = GetSlotsToUnlock<ZReachLeagueUnlockCondition>();
            foreach (int slotId in slotsToUnlock)
            {
                var reachLeagueCondition = _orbSlotsUnlockSettings.slotsConditions[slotId] as ZReachLeagueUnlockCondition;
                
                if (reachLeagueCondition != null && reachLeagueCondition.leagueType == message.leagueType)
                {
                    // The league entry is found by matching its id to the integer value of the
                    // league type; Find returns null when there is none, and the check below
                    // handles that.
                    var leagueSettings = ZSettingsManager.instance
                        .GetSettings<ZLeaguesHolderSettings>()
                        .leagueSettingsList
                        .Find(x => x.id == (int)message.leagueType);
                    
                    if (leagueSettings != null && leagueSettings.playersToPromote >= message.rank && leagueSettings.isPromoteAvailable)
                    {
                        events.AddRange(UnlockSlot(slotId));
                    }
                }
            }
            
            PublishEvents(events);
        }
        
        private void RegisterUnlockingHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdUnlockOrbSlot>(this);
            }

            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventLevelChanged>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);
            }

            // The settings and the check table are also set up here, so slot unlocking only works
            // after this registration.
            _orbSlotsUnlockSettings = ZSettingsManager.instance.GetSettings<ZOrbSlotsUnlockSettings>();
            
            _unlockCheckMethods = new Dictionary<Type, Func<ZIUnlockCondition, bool>>
            {
                { typeof(ZReachLevelUnlockCondition), CheckReachLevelCondition },
                { typeof(ZReachLeagueUnlockCondition), CheckReachLeagueCondition },
            };
        }

        private void UnRegisterUnlockingHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdUnlockOrbSlot>(this);
            }
            
            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventLevelChanged>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);
            }
            
            _orbSlotsUnlockSettings = null;
            _unlockCheckMethods.Clear();
        }
        
        /// <summary>
        /// Get only those orb slots id which unlocks with specified type of unlock condition
        /// </summary>
        private List<int> GetSlotsToUnlock<TCondition>() where TCondition : ZIUnlockCondition
        {
            // Full type names are compared, so only conditions of exactly TCondition match, not
            // derived types.
            string conditionType = typeof(TCondition).FullName;

            // Here we want to get not all unlock conditions but only those which have type TCondition
            var unlockConditions = new List<KeyValuePair<int, ZIUnlockCondition>>();
            
            var lockedSlots = _dataProvider.data.ritual.orbsContainer.slots.FindAll(x => x.locked);

            foreach (var pair in _orbSlotsUnlockSettings.slotsConditions)
            {
                var currentConditionType = pair.Value.GetType().FullName;
                if (conditionType == currentConditionType)
                {
                    unlockConditions.Add(pair);
                }
            }

            // Here we want to get not only those conditions which have proper type
            // but only those among them which have locked slot
            var allowedConditions = new List<KeyValuePair<int, ZIUnlockCondition>>();
            
            foreach (var pair in unlockConditions)
            {
                if (lockedSlots.FindIndex(slot => slot.id == pair.Key) >= 0)
                {
                    allowedConditions.Add(pair);
                }
            }

            // Slot ids come back in the enumeration order of the settings dictionary.
            return allowedConditions.Select(y => y.Key).ToList();
        }

        /// <summary>
        /// An event is emitted only for a change from locked to unlocked; a slot that is already
        /// unlocked yields an empty list.
        /// </summary>
        private List<ZProfileEvent> UnlockSlot(int slotId)
        {
            var events = new List<ZProfileEvent>();

            var slot = _dataProvider.data.ritual.orbsContainer.slots.Find(x => x.id == slotId);

            if (slot.locked)
            {
                slot.locked = false;
                events.Add(new ZProfileEventOrbSlotUnlocked { slotId = slot.id });
            }
            
            return events;
        }

        /// <summary>
        /// Checks locked slots that are also listed in the orb inventory. A slot with no configured
        /// condition is unlocked right away; a slot whose condition type has no check method stays
        /// locked.
        /// </summary>
        private void CheckLockedSlots()
        {
            var events = new List<ZProfileEvent>();

            var lockedSlotsWithInventory = 
                _dataProvider.data.ritual.orbsContainer.slots.FindAll(x => x.locked && _dataProvider.data.ritual.orbInventory.slotIds.Contains(x.id));

            foreach (var slot in lockedSlotsWithInventory)
            {
                if (_orbSlotsUnlockSettings.slotsConditions.ContainsKey(slot.id))
                {
                    var condition = _orbSlotsUnlockSettings.slotsConditions[slot.id];

                    if (_unlockCheckMethods.ContainsKey(condition.GetType()) && 
                        _unlockCheckMethods[condition.GetType()](condition))
                    {
                        events.AddRange(UnlockSlot(slot.id));
                    }
                }
                else
                {
                    events.AddRange(UnlockSlot(slot.id));
                }
            }
            
            PublishEvents(events);
        }

        /// <summary>
        /// A missing or wrong-typed condition counts as not met.
        /// </summary>
        private bool CheckReachLevelCondition(ZIUnlockCondition condition)
        {
            var isUnlocked = false;
            var reachLevelCondition = condition as ZReachLevelUnlockCondition;

            if (reachLevelCondition != null)
            {
                // Level is greater or equal to required level
                isUnlocked = _dataProvider.data.progress.level >= reachLevelCondition.value;
            }
            
            return isUnlocked;
        }
        
        /// <summary>
        /// Example: with league type 2 required, current league id 2 stays locked and id 3 unlocks.
        /// </summary>
        private bool CheckReachLeagueCondition(ZIUnlockCondition condition)
        {
            var isUnlocked = false;
            var reachLeagueCondition = condition as ZReachLeagueUnlockCondition;

            if (reachLeagueCondition != null)
            {
                // League is greater than required league
                isUnlocked = _dataProvider.data.league.leagueIdCurrent > (int)reachLeagueCondition.leagueType;
            }
            
            return isUnlocked;
        }
        
        #endregion
    }
}
