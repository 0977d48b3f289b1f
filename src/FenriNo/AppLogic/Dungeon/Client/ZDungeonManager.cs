/*
 * Client-side singleton that mirrors the player's dungeon and hero profile data and keeps it
 * current from profile events on the "appLogic" event bus. On load it subscribes to "profile_set"
 * and "logout". On profile init it adopts the profile's dungeon and hero objects, registers the
 * grade and mining handlers, starts the orb and gold mining timers, sets isSetuped and raises
 * setup. On logout it clears that data, unregisters the handlers, stops the timers and raises
 * cleanup. Grade events write new grades, and values looked up from settings, into the profile
 * data. Devastation events reset a generator's state and restart its ZJobTimeTask, whose progress
 * and time left the mining properties expose.
 */
using System;
using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Time.Client;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Settings.Common;
using Object = UnityEngine.Object;


namespace FenriNo.AppLogic.Dungeon.Client
{
    public class ZDungeonManager : ZNewGlob<ZDungeonManager>,
        ZIEventHandler<ZProfileEventGradeBaseOrbProbabilitySet>,
        ZIEventHandler<ZProfileEventGradeGoldGeneratorSet>,
        ZIEventHandler<ZProfileEventGradeHeroHealthSet>,
        ZIEventHandler<ZProfileEventGradeOrbBoosterSet>,
        ZIEventHandler<ZProfileEventGradeOrbsGeneratorSet>,
        ZIEventHandler<ZProfileEventGradeRoomObjectSet>,
        ZIEventHandler<ZProfileEventOrbsGeneratorDevasted>,
        ZIEventHandler<ZProfileEventOrbsGeneratorDevastateFailed>,
        ZIEventHandler<ZProfileEventGoldGeneratorDevasted>
    {
        #region Public properties

        /// <summary>
        /// Raised only after the profile data is adopted, the handlers are registered and isSetuped
        /// is true, so subscribers can read the mining properties right away.
        /// </summary>
        public event Action setup;
        /// <summary>
        /// Raised after the profile data is cleared and the timers are stopped.
        /// </summary>
        public event Action cleanup;

        public bool isSetuped { get; private set; }

        /// <summary>
        /// File-backed event storage named after this type's full name; it is disposed in DoUnload.
        /// </summary>
        public ZIEventHolder<ZProfileEvent> eventHolder { get; private set; }

        public ZProfileDataDungeon profileDataDungeon => _profileDataDungeon;
        public ZProfileDataHero profileDataHero => _profileDataHero;

        #endregion

        #region Private properties

        /// <summary>
        /// Stays null if no bus was obtained; the register and unregister helpers then skip all
        /// handler calls.
        /// </summary>
        private ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> _eventDispatcher;
        private ZJobTimeTask _miningOrbJob;
        private ZJobTimeTask _miningGoldJob;
        /// <summary>
        /// Snapshot of orbsGenerator.valueToDevastate taken whenever the orb timer starts, exposed
        /// as orbMiningValue.
        /// </summary>
        private int _orbValue;
        /// <summary>
        /// Placeholder instances so the public properties return objects before any profile is set;
        /// logout sets both fields to null.
        /// </summary>
        private ZProfileDataDungeon _profileDataDungeon = new ZProfileDataDungeon();
        private ZProfileDataHero _profileDataHero = new ZProfileDataHero();

        #endregion
        
        #region Impelement ZNewGlob

        protected override void DoLoad()
        {
            // The dispatcher is fetched before the profile subscriptions so that OnProfileInited,
            // which may run below, can register handlers on it.
            _eventDispatcher = ZEventBus.GetBus("appLogic");
            eventHolder = new ZFileEventStorage<ZProfileEvent>(typeof(ZDungeonManager).FullName);

            this.SubscribeEvent("profile_set", OnProfileInited);
            this.SubscribeEvent("logout", OnProfileLogout);

            // A profile that is already initialized is picked up at once instead of waiting for a
            // later "profile_set" event.
            if (ZProfileManager.instance.isInited)
                OnProfileInited(null);
        }

        protected override void DoUnload()
        {
            ((IDisposable)eventHolder).Dispose();
            this.TryUnsubscribeEvent("profile_set", OnProfileInited);
            this.TryUnsubscribeEvent("logout", OnProfileLogout);
        }
        
        #endregion

        #region Handle profile events

        private void OnProfileInited(ZEventContext eventContext)
        {
            // The profile's own objects replace the placeholders, so the handlers below write
            // straight into live profile data.
            _profileDataDungeon = ZProfileManager.instance.profileData.dungeon;
            _profileDataHero = ZProfileManager.instance.profileData.hero;

            RegisterGradesHandlers();
            // Runs after the profile objects are assigned, because it starts timers from their
            // lastTimeGeneratorDevastated and duration fields.
            RegisterMiningHandlers();

            isSetuped = true;
            setup?.Invoke();
        }

        private void OnProfileLogout(ZEventContext eventContext)
        {
            // The data is cleared first, then the handlers are unregistered and the timers are
            // stopped.
            _profileDataDungeon = null;
            _profileDataHero = null;

            UnRegisterGradesHandlers();
            UnRegisterMiningHandlers();

            isSetuped = false;
            cleanup?.Invoke();
        }

        #endregion

        #region Player grades

        public void Handle(ZProfileEventGradeBaseOrbProbabilitySet message)
        {
            // newValue indexes the settings table; for example, grade 2 reads grades[2]. The
            // lookup runs before any write, so a failing lookup leaves grade and probability
            // unchanged.
            float probability = ZSettingsManager.instance.GetSettings<ZBaseOrbProbabilitySettings>()
                .grades[message.newValue];

            _profileDataDungeon.baseOrbProbability.grade = message.newValue;
            _profileDataDungeon.baseOrbProbability.probability = probability;
        }

        public void Handle(ZProfileEventGradeGoldGeneratorSet message)
        {
            // The gold grade is not applied here; it waits in gradeToApply until a devastation
            // event sets grade from the message and resets gradeToApply to -1.
            _profileDataDungeon.goldGenerator.gradeToApply = message.newValue;
        }

        public void Handle(ZProfileEventGradeHeroHealthSet message)
        {
            _profileDataHero.grade = message.newValue;
        }

        public void Handle(ZProfileEventGradeOrbBoosterSet message)
        {
            int value = ZSettingsManager.instance.GetSettings<ZOrbBoosterSettings>().grades[message.newValue];

            _profileDataDungeon.orbBooster.grade = message.newValue;
            _profileDataDungeon.orbBooster.value = value;
        }

        public void Handle(ZProfileEventGradeOrbsGeneratorSet message)
        {
            // As with the gold generator, the new orbs grade is only staged in gradeToApply until
            // the next devastation event.
            _profileDataDungeon.orbsGenerator.gradeToApply = message.newValue;
        }

        public void Handle(ZProfileEventGradeRoomObjectSet message)
        {
            // Room object grades are stored per message.type.
            _profileDataDungeon.objectsGrades[message.type] = message.newValue;
        }

        private void RegisterGradesHandlers()
        {
            // Grade handlers are registered only when a dispatcher exists.
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventGradeBaseOrbProbabilitySet>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventGradeGoldGeneratorSet>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventGradeHeroHealthSet>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventGradeOrbBoosterSet>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventGradeOrbsGeneratorSet>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventGradeRoomObjectSet>(this);
            }
        }

        private void UnRegisterGradesHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventGradeBaseOrbProbabilitySet>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventGradeGoldGeneratorSet>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventGradeHeroHealthSet>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventGradeOrbBoosterSet>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventGradeOrbsGeneratorSet>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventGradeRoomObjectSet>(this);
            }
        }

        #endregion

        #region Mining

        /// <summary>
        /// With no orb timer, mining reads as complete: progress 1.0, no time left and the last
        /// stored orb value.
        /// </summary>
        public float orbMiningProgress => _miningOrbJob == null ? 1.0f : _miningOrbJob.progress;
        public TimeSpan orbMiningLeftTime => _miningOrbJob == null ? TimeSpan.Zero : _miningOrbJob.leftTime;
        public int orbMiningValue => _orbValue;

        /// <summary>
        /// Same fallback as for orbs: no gold timer means progress 1.0 and zero time left.
        /// </summary>
        public float goldMiningProgress => _miningGoldJob == null ? 1.0f : _miningGoldJob.progress;
        public TimeSpan goldMiningLeftTime => _miningGoldJob == null ? TimeSpan.Zero : _miningGoldJob.leftTime;

        #region Handle events

        public void Handle(ZProfileEventOrbsGeneratorDevasted message)
        {
            // The running timer is cancelled before the generator fields change, and a new one is
            // started from the updated fields.
            StopTrackOrbsMining();

            // Clearing readyToDevastate matches the condition in StartTrackMining under which an
            // orb timer is tracked.
            _profileDataDungeon.orbsGenerator.readyToDevastate = false;

            _profileDataDungeon.orbsGenerator.lastTimeGeneratorDevastated = message.time;
            _profileDataDungeon.orbsGenerator.grade = message.grade;
            // -1 marks that no staged grade is pending any more.
            _profileDataDungeon.orbsGenerator.gradeToApply = -1;
            _profileDataDungeon.orbsGenerator.valueToDevastate = message.valueToDevastate;
            _profileDataDungeon.orbsGenerator.duration = message.duration;

            StartTrackOrbsMining();
        }

        /// <summary>
        /// A failed devastation applies exactly the same state updates and timer restart as a
        /// successful one.
        /// </summary>
        public void Handle(ZProfileEventOrbsGeneratorDevastateFailed message)
        {
            StopTrackOrbsMining();
            
            _profileDataDungeon.orbsGenerator.readyToDevastate = false;

            _profileDataDungeon.orbsGenerator.lastTimeGeneratorDevastated = message.time;
            _profileDataDungeon.orbsGenerator.grade = message.grade;
            _profileDataDungeon.orbsGenerator.gradeToApply = -1;
            _profileDataDungeon.orbsGenerator.valueToDevastate = message.valueToDevastate;
            _profileDataDungeon.orbsGenerator.duration = message.duration;

            StartTrackOrbsMining();
        }

        public void Handle(ZProfileEventGoldGeneratorDevasted message)
        {
            // Gold tracking restarts from message.time with message.miningDuration, and the mined
            // value is stored in goldGenerator.value.
            StopTrackGoldMining();
            
            _profileDataDungeon.goldGenerator.lastTimeGeneratorDevastated = message.time;
            _profileDataDungeon.goldGenerator.grade = message.grade;
            _profileDataDungeon.goldGenerator.gradeToApply = -1;
            _profileDataDungeon.goldGenerator.duration = message.miningDuration;
            _profileDataDungeon.goldGenerator.value = message.miningValue;

            StartTrackGoldMining();
        }

        private void RegisterMiningHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventOrbsGeneratorDevasted>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventOrbsGeneratorDevastateFailed>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventGoldGeneratorDevasted>(this);
            }

            // Timers are started even when no dispatcher exists and no mining handlers were
            // registered.
            StartTrackMining();
        }

        private void UnRegisterMiningHandlers()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventOrbsGeneratorDevasted>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventOrbsGeneratorDevastateFailed>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventGoldGeneratorDevasted>(this);
            }

            StopTrackMining();
        }

        #endregion

        #region Tasks

        private void StartTrackMining()
        {
            // _orbValue is read here at profile init and again whenever the orb timer starts,
            // so it follows valueToDevastate after each devastation.
            _orbValue = _profileDataDungeon.orbsGenerator.valueToDevastate;

            // The orb timer starts only when the generator is not ready to devastate, while the
            // gold timer starts in every case.
            if (_profileDataDungeon.orbsGenerator.readyToDevastate == false)
                StartTrackOrbsMining();

            StartTrackGoldMining();
        }

        private void StopTrackMining()
        {
            StopTrackOrbsMining();
            StopTrackGoldMining();
        }

        private void StartTrackOrbsMining()
        {
            _orbValue = _profileDataDungeon.orbsGenerator.valueToDevastate;

            // The timer is built from the last devastation time and the generator's duration, so
            // it resumes from stored profile data rather than from now.
            _miningOrbJob = new ZJobTimeTask(_profileDataDungeon.orbsGenerator.lastTimeGeneratorDevastated,
                _profileDataDungeon.orbsGenerator.duration);

            _miningOrbJob.Schedule();
        }

        private void StopTrackOrbsMining()
        {
            // Only a job that is still executing is cancelled and dropped; a finished job stays
            // referenced, so orbMiningProgress keeps reading from it.
            if (_miningOrbJob != null && _miningOrbJob.isExecuting)
            {
                _miningOrbJob.Cancel();
                _miningOrbJob = null;
            }
        }

        private void StartTrackGoldMining()
        {
            _miningGoldJob = new ZJobTimeTask(_profileDataDungeon.goldGenerator.lastTimeGeneratorDevastated,
                _profileDataDungeon.goldGenerator.duration);

            _miningGoldJob.Schedule();
        }

        private void StopTrackGoldMining()
        {
            // Same rule as for orbs: a gold timer that is no longer executing is kept and still
            // answers goldMiningProgress.
            if (_miningGoldJob != null && _miningGoldJob.isExecuting)
            {
                _miningGoldJob.Cancel();
                _miningGoldJob = null;
            }
        }

        #endregion
        
        #endregion
    }
}
