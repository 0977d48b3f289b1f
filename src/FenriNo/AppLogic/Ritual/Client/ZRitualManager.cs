/*
 * Keeps a client copy of the ritual part of the profile in step with profile events from the
 * "appLogic" bus, and runs the melting timer while a ritual executes. DoLoad opens an event store,
 * registers this object for twelve event types and subscribes to profile set and logout;
 * OnProfileInited then loads the orb table settings and the ritual data and either resumes the
 * timer or checks progress once. StartSync locks the two ritual slots and starts two coroutines:
 * one polls progress and publishes a melting-update command, the other waits on a ZJobTimeTask.
 * EndSync undoes this, and the read-only timing properties prefer the live job and otherwise
 * compute from profile data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Time.Client;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Ritual.Client
{
    /// <summary>
    /// Implements one handler interface per event it consumes; each is registered with the
    /// dispatcher by one of the four Register*Handlers methods during DoLoad and removed again in
    /// DoUnload.
    /// </summary>
    public class ZRitualManager : ZNewGlob<ZRitualManager>,

        ZIEventHandler<ZProfileEventOrbSet>,
        ZIEventHandler<ZProfileEventOrbDestroyed>,
        ZIEventHandler<ZProfileEventOrbsSumChanged>,
        ZIEventHandler<ZProfileEventRitualMeltingUpdated>,
        ZIEventHandler<ZProfileEventRitualCompleted>,
        ZIEventHandler<ZProfileEventRitualInterrupted>,
        ZIEventHandler<ZProfileEventRitualStateChanged>,
        ZIEventHandler<ZProfileEventRitualMeltingStarted>,
        ZIEventHandler<ZProfileEventRitualMeltingTimeReduced>,
        ZIEventHandler<ZProfileEventOrbSlotUpdated>,
        ZIEventHandler<ZProfileEventOrbsSwapped>,
        ZIEventHandler<ZProfileEventOrbSlotUnlocked>
    {
        /// <summary>
        /// Maps the total ritual orb value to a ZRitualSettings entry; assigned in OnProfileInited
        /// together with _profileData, so the fallback branches of the timing properties only read
        /// it once both are set.
        /// </summary>
        private ZRitualTotalOrbTableSettings _ritualTotalOrbTableSettings;
        /// <summary>
        /// Persistent store of the events that some handlers record (orb set, destroyed, sum
        /// changed, ritual completed); created in DoLoad and disposed in DoUnload.
        /// </summary>
        private ZIEventHolder<ZProfileEvent> _eventHolder;
        private ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> _eventDispatcher;

        /// <summary>
        /// Ritual section of the loaded profile; null until OnProfileInited, which is why most
        /// members check it before use.
        /// </summary>
        private ZProfileDataRitual _profileData;

        private ZProfileCmdRitualMeltingUpdate _cmdRitualMeltingUpdate;
        /// <summary>
        /// Duration and gem price of the current ritual; filled from the MeltingStarted message, or
        /// looked up from the orb table by StartSync when still null.
        /// </summary>
        private ZRitualSettings _ritualSettings;

        private Coroutine _syncCoroutine;
        private Coroutine _meltingCoroutine;

        public List<int> totemSlotIds { get { return _profileData.slotIds; } }
        public List<int> inventorySlotIds { get { return _profileData.orbInventory.slotIds; } }

        /// <summary>
        /// Picks slots by list position, unlike GetSlot, which searches by slot id.
        /// </summary>
        public ZProfileDataOrbSlot firstOrbSlot { get { return _profileData.orbsContainer.slots[0]; } }
        public ZProfileDataOrbSlot secondOrbSlot { get { return _profileData.orbsContainer.slots[1]; } }

        /// <summary>
        /// Reports 0 before a profile is loaded; otherwise the container's Sum over its slots.
        /// </summary>
        public int totalOrbsValue { get { return _profileData == null ? 0 : _profileData.orbsContainer.Sum(); } }

        /// <summary>
        /// Returns null when no slot has the given id, as List.Find yields the default value.
        /// </summary>
        public ZProfileDataOrbSlot GetSlot(int id) { return _profileData.orbsContainer.slots.Find(x => x.id == id); }

        /// <summary>
        /// Records the event, copies the new orb value into the slot with the matching id and
        /// forwards the message; an unknown slot id leaves the data unchanged but the message is
        /// still forwarded.
        /// </summary>
        public void Handle(ZProfileEventOrbSet message)
        {
            eventHolder.Add(message);

            if (_profileData != null)
            {
                var orbSlot = _profileData.orbsContainer.slots.Find(x => x.id == message.slotId);
                if (orbSlot != null)
                {
                    orbSlot.orbValue = message.orbValue;
                }
            }

            if (eventHandled != null)
                eventHandled(message);
        }

        /// <summary>
        /// Same path as the orb-set handler, with 0 written as the slot's orb value.
        /// </summary>
        public void Handle(ZProfileEventOrbDestroyed message)
        {
            eventHolder.Add(message);

            if (_profileData != null)
            {
                var orbSlot = _profileData.orbsContainer.slots.Find(x => x.id == message.slotId);
                if (orbSlot != null)
                {
                    orbSlot.orbValue = 0;
                }
            }

            if (eventHandled != null)
                eventHandled(message);
        }

        /// <summary>
        /// Recorded and forwarded only, since the sum is recomputed from the slots by
        /// totalOrbsValue.
        /// </summary>
        public void Handle(ZProfileEventOrbsSumChanged message)
        {
            eventHolder.Add(message);

            if (eventHandled != null)
                eventHandled(message);
        }

        private void RegisterConsumeHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventOrbSet>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventOrbDestroyed>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventOrbsSumChanged>(this);
            }
        }

        private void UnRegisterConsumeHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventOrbSet>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventOrbDestroyed>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventOrbsSumChanged>(this);
            }
        }

        public event Action setup;
        public event Action cleanup;
        /// <summary>
        /// Raised at the end of every Handle method with the message just applied, so listeners see
        /// data that is already updated.
        /// </summary>
        public event Action<ZProfileEvent> eventHandled;

        /// <summary>
        /// True from OnProfileInited until logout; the CoSync loop runs only while it holds.
        /// </summary>
        public bool isSetuped { get; private set; }
        public ZIEventHolder<ZProfileEvent> eventHolder { get { return _eventHolder; } }

        public ZProfileDataRitual profileData { get { return _profileData; } }

        /// <summary>
        /// Handlers are registered before the profile subscription, and OnProfileInited is called
        /// directly when the profile manager is already initialised, since its "profile_set" event
        /// would then not arrive again.
        /// </summary>
        protected override void DoLoad()
        {
            // The store is keyed by this class's full type name.
            _eventHolder = new ZFileEventStorage<ZProfileEvent>(typeof(ZRitualManager).FullName);

            _eventDispatcher = ZEventBus.GetBus("appLogic");

            RegisterConsumeHandlers();
            RegisterMeltingHandlers();
            RegisterMovementHandlers();
            RegisterUnlockingHandlers();
            this.SubscribeEvent("profile_set", OnProfileInited);
            this.SubscribeEvent("logout", OnProfileLogout);

            if (ZProfileManager.instance.isInited)
                OnProfileInited(null);
        }

        protected override void DoUnload()
        {
            eventHolder.Dispose();

            UnRegisterConsumeHandlers();
            UnRegisterMeltingHandlers();
            UnRegisterMovementHandlers();
            UnRegisterUnlockingHandlers();
            this.TryUnsubscribeEvent("profile_set", OnProfileInited);
            this.TryUnsubscribeEvent("logout", OnProfileLogout);
        }

        /// <summary>
        /// A ritual stored as Executing resumes its timer through StartSync; any other state gets a
        /// single progress check that may publish the melting-update command.
        /// </summary>
        private void OnProfileInited(ZEventContext eventContext)
        {
            _ritualTotalOrbTableSettings = ZSettingsManager.instance.GetSettings<ZRitualTotalOrbTableSettings>();
            _profileData = ZProfileManager.instance.profileData.ritual;

            if (state == ZProfileDataRitual.State.Executing)
            {
                StartSync();
            }
            else
            {
                UpdateRitualState();
            }

            isSetuped = true;
            if (setup != null)
                setup();
        }

        /// <summary>
        /// EndSync unlocks slots and stops both coroutines; clearing isSetuped also ends the CoSync
        /// loop condition.
        /// </summary>
        private void OnProfileLogout(ZEventContext eventContext)
        {
            EndSync();

            isSetuped = false;
            if (cleanup != null)
                cleanup();
        }

        /// <summary>
        /// Empty and -1 stand for "no profile loaded".
        /// </summary>
        public ZProfileDataRitual.State state { get { return _profileData == null ? ZProfileDataRitual.State.Empty : _profileData.state; } }
        public int stolenSlotId { get { return _profileData == null ? -1 : _profileData.stolenSlotId; } }
        public ZJobTimeTask meltingJob { get; private set; }
        public int gemsToComplete { get { return meltingJob == null ? 0 : meltingJob.gemsToComplete; } }

        /// <summary>
        /// While a job runs its own left time is used; otherwise the time is computed from the
        /// stored start data against the settings chosen by the total ritual orb value.
        /// </summary>
        public TimeSpan timeToComplete
        {
            get
            {
                TimeSpan result = TimeSpan.Zero;

                if (meltingJob != null)
                {
                    result = meltingJob.leftTime;
                }
                else if (profileData != null)
                {
                    ZRitualSettings ritualSettings = _ritualTotalOrbTableSettings.GetRitualSettings(profileData.GetTotalRitualOrb());
                    result = profileData.GetMeltingLeftTime(ZTimeManager.instance.nowUtc, ritualSettings);
                }

                return result;
            }
        }

        /// <summary>
        /// With a running job this returns the settings the job was built from, which may come from
        /// the MeltingStarted message rather than the table.
        /// </summary>
        public TimeSpan duration
        {
            get
            {
                TimeSpan result = TimeSpan.Zero;

                if (meltingJob != null)
                {
                    result = _ritualSettings.duration;
                }
                else if (profileData != null)
                {
                    result = _ritualTotalOrbTableSettings.GetRitualSettings(profileData.GetTotalRitualOrb()).duration;
                }

                return result;
            }
        }

        /// <summary>
        /// DateTime.MinValue means no profile data is loaded.
        /// </summary>
        public DateTime startTime
        {
            get
            {
                DateTime result = DateTime.MinValue;

                if (meltingJob != null)
                {
                    result = meltingJob.startTime;
                }
                else if (profileData != null)
                {
                    result = profileData.ritualStartTime;
                }

                return result;
            }
        }

        public DateTime interruptedTime { get { return profileData == null ? DateTime.MinValue : profileData.interruptedTime; } }

        /// <summary>
        /// Ranges from 0 up; UpdateRitualState treats a value of 1 or more as finished melting.
        /// </summary>
        public float meltingProgress
        {
            get
            {
                float result = 0f;

                if (meltingJob != null)
                {
                    result = meltingJob.progress;
                }
                else if (profileData != null)
                {
                    ZRitualSettings ritualSettings = _ritualTotalOrbTableSettings.GetRitualSettings(profileData.GetTotalRitualOrb());
                    result = profileData.GetMeltingProgress(ZTimeManager.instance.nowUtc, ritualSettings);
                }

                return result;
            }
        }

        /// <summary>
        /// Profile fields are written before StartSync because it builds the job from
        /// ritualStartTime, pauseTime and reduceList; the reduce list is replaced whole, not
        /// merged. This event is not recorded in the event holder.
        /// </summary>
        public void Handle(ZProfileEventRitualMeltingStarted message)
        {
            _ritualSettings = new ZRitualSettings { duration = message.duration, gems = message.gemsToComplete };

            _profileData.ritualIndex = message.ritualIndex;
            _profileData.ritualStartTime = message.startTime;
            _profileData.pauseTime = message.pauseTime;

            _profileData.reduceList.Clear();
            _profileData.reduceList.AddRange(message.reducedList);

            StartSync();

            this.SendEvent("ritual_started");

            if (eventHandled != null)
                eventHandled(message);
        }

        public void Handle(ZProfileEventRitualMeltingUpdated message)
        {
            if (eventHandled != null)
                eventHandled(message);
        }

        /// <summary>
        /// Slot 0 receives the resulting orb and slot 1 is emptied, both by list position; EndSync
        /// follows the data update, so the slots are unlocked with their final values.
        /// </summary>
        public void Handle(ZProfileEventRitualCompleted message)
        {
            eventHolder.Add(message);

            if (_profileData != null)
            {
                _profileData.ritualIndex = message.ritualIndex;
                _profileData.orbsContainer.slots[0].orbValue = message.orbValue;
                _profileData.orbsContainer.slots[1].orbValue = 0;
            }

            EndSync();

            if (eventHandled != null)
                eventHandled(message);
        }

        /// <summary>
        /// The stolen slot id is used as a list index here, not matched against slot ids; the slot
        /// is emptied and the id and time are kept for the stolenSlotId and interruptedTime
        /// properties.
        /// </summary>
        public void Handle(ZProfileEventRitualInterrupted message)
        {
            if (_profileData != null)
            {
                _profileData.orbsContainer.slots[message.stoleSlotId].orbValue = 0;
                _profileData.stolenSlotId = message.stoleSlotId;
                _profileData.interruptedTime = message.interruptedTime;
            }

            EndSync();

            if (eventHandled != null)
                eventHandled(message);
        }

        /// <summary>
        /// Only ReadyToContinue and ReadyToStart stop the timer; other new states only update the
        /// stored state.
        /// </summary>
        public void Handle(ZProfileEventRitualStateChanged message)
        {
            if (_profileData != null)
            {
                _profileData.state = message.newState;
            }

            if (message.newState == ZProfileDataRitual.State.ReadyToContinue ||
                message.newState == ZProfileDataRitual.State.ReadyToStart)
            {
                EndSync();
            }

            if (eventHandled != null)
                eventHandled(message);
        }

        /// <summary>
        /// Only reductions paid with gems are reported, together with their price; the running job
        /// is not changed here.
        /// </summary>
        public void Handle(ZProfileEventRitualMeltingTimeReduced message)
        {
            if (message.reason == ZTimeReduceReasonType.Gems)
            {
                this.SendEvent("ritual_speed_up", "gems_price", message.gemsValue);
            }

            if (eventHandled != null)
                eventHandled(message);
        }

        private void RegisterMeltingHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventRitualMeltingUpdated>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventRitualCompleted>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventRitualInterrupted>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventRitualStateChanged>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventRitualMeltingStarted>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventRitualMeltingTimeReduced>(this);
            }
        }

        private void UnRegisterMeltingHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventRitualMeltingUpdated>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventRitualCompleted>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventRitualInterrupted>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventRitualStateChanged>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventRitualMeltingStarted>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventRitualMeltingTimeReduced>(this);
            }
        }

        /// <summary>
        /// Order matters: settings must exist before the job is built, and slots 0 and 1 are locked
        /// before the coroutines start so orbs cannot move during melting.
        /// </summary>
        private void StartSync()
        {
            if (_ritualSettings == null)
            {
                _ritualSettings = _ritualTotalOrbTableSettings.GetRitualSettings(profileData.GetTotalRitualOrb());
            }

            LockRitualSlots();

            _syncCoroutine = StartCoroutine(CoSync());

            // Sums the ticks of all stored reductions, e.g. reductions of 10 and 5 minutes give a
            // 15 minute total passed to the job.
            TimeSpan totalReducedValue = TimeSpan.FromTicks(_profileData.reduceList.Sum(x => x.value.Ticks));

            meltingJob = new ZJobTimeTask(_profileData.ritualStartTime, _ritualSettings.duration, _ritualSettings.gems, totalReducedValue, _profileData.pauseTime);
            _meltingCoroutine = StartCoroutine(CoMelting());
        }

        /// <summary>
        /// Each step checks for null, so it can run when no sync was started; only a still
        /// executing job is cancelled before the reference is dropped.
        /// </summary>
        private void EndSync()
        {
            UnlockRitualSlots();
            if (_syncCoroutine != null)
                StopCoroutine(_syncCoroutine);

            if (meltingJob != null && meltingJob.isExecuting)
            {
                meltingJob.Cancel();
            }

            meltingJob = null;

            if (_meltingCoroutine != null)
                StopCoroutine(_meltingCoroutine);
        }

        /// <summary>
        /// Checks once at once, then every 0.25 seconds until isSetuped turns false or EndSync
        /// stops the coroutine.
        /// </summary>
        private IEnumerator CoSync()
        {
            UpdateRitualState();

            while (isSetuped)
            {
                yield return new WaitForSeconds(0.25f);
                UpdateRitualState();
            }
        }

        /// <summary>
        /// Waits for the timer job; only a successful answer schedules the melting-update job.
        /// Clearing meltingJob afterwards makes the timing properties fall back to profile-data
        /// computation.
        /// </summary>
        private IEnumerator CoMelting()
        {
            if (meltingJob != null)
            {
                yield return this.ScheduleAndWaitJob(meltingJob);
                var ans = meltingJob.ans;
                if (ans != null && ans.isSuccessful)
                {
                    var updateJob = new ZJobRitualMeltingUpdate();
                    yield return this.ScheduleAndWaitJob(updateJob);
                }
                meltingJob = null;
            }
        }

        /// <summary>
        /// Finds the ritual slots by id 0 and 1; a missing slot is skipped.
        /// </summary>
        private void LockRitualSlots()
        {
            if (_profileData != null)
            {
                var orbSlot = _profileData.orbsContainer.slots.FirstOrDefault(x => x.id == 0);
                if (orbSlot != null)
                    orbSlot.locked = true;
                orbSlot = _profileData.orbsContainer.slots.FirstOrDefault(x => x.id == 1);
                if (orbSlot != null)
                    orbSlot.locked = true;
            }
        }

        private void UnlockRitualSlots()
        {
            if (_profileData != null)
            {
                var orbSlot = _profileData.orbsContainer.slots.FirstOrDefault(x => x.id == 0);
                if (orbSlot != null)
                    orbSlot.locked = false;
                orbSlot = _profileData.orbsContainer.slots.FirstOrDefault(x => x.id == 1);
                if (orbSlot != null)
                    orbSlot.locked = false;
            }
        }

        /// <summary>
        /// Publishes a new command every time progress has reached 1, so under CoSync it repeats
        /// each poll until an event triggers EndSync.
        /// </summary>
        private void UpdateRitualState()
        {
            if (profileData.GetMeltingProgress(ZTimeManager.instance.nowUtc, _ritualSettings) >= 1f)
            {
                _cmdRitualMeltingUpdate = new ZProfileCmdRitualMeltingUpdate();
                ZCommandBus.GetBus("appLogic").Publish(_cmdRitualMeltingUpdate);
            }
        }

        public void Handle(ZProfileEventOrbSlotUpdated message)
        {
            if (_profileData != null)
            {
                var orbSlot = _profileData.orbsContainer.slots.Find(x => x.id == message.slotId);
                if (orbSlot != null)
                {
                    orbSlot.orbValue = message.orbValue;
                }
            }

            if (eventHandled != null)
                eventHandled(message);
        }

        /// <summary>
        /// The two slots are looked up by id from the message's index fields and written
        /// independently; a missing one is skipped without affecting the other.
        /// </summary>
        public void Handle(ZProfileEventOrbsSwapped message)
        {
            if (_profileData != null)
            {
                var orbSlot = _profileData.orbsContainer.slots.Find(x => x.id == message.fromSlotIndex);
                if (orbSlot != null)
                {
                    orbSlot.orbValue = message.fromOrbValue;
                }

                orbSlot = _profileData.orbsContainer.slots.Find(x => x.id == message.toSlotIndex);
                if (orbSlot != null)
                {
                    orbSlot.orbValue = message.toOrbValue;
                }
            }

            if (eventHandled != null)
                eventHandled(message);
        }

        private void RegisterMovementHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventOrbSlotUpdated>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventOrbsSwapped>(this);
            }
        }

        private void UnRegisterMovementHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventOrbSlotUpdated>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventOrbsSwapped>(this);
            }
        }

        /// <summary>
        /// Clears only the lock flag of the matching slot; the orb value stays as it is.
        /// </summary>
        public void Handle(ZProfileEventOrbSlotUnlocked message)
        {
            if (_profileData != null)
            {
                var orbSlot = _profileData.orbsContainer.slots.Find(x => x.id == message.slotId);
                if (orbSlot != null)
                {
                    orbSlot.locked = false;
                }
            }

            if (eventHandled != null)
                eventHandled(message);
        }

        private void RegisterUnlockingHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventOrbSlotUnlocked>(this);
            }
        }

        private void UnRegisterUnlockingHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventOrbSlotUnlocked>(this);
            }
        }
    }
}
