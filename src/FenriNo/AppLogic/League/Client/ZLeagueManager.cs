/*
 * Global that holds the client's latest league data and reacts to league, level and orb events
 * from the "appLogic" event bus. League updates, consumed rewards and position changes are kept in
 * a file-backed event store named after this class. It also raises leagueFinished and
 * leaguePositionChanged, and records the last [new, previous] position pair. League data is
 * refreshed by running ZJobLeagueUpdate on the first profile_set, on load if the profile is
 * already set, and on every level or orb-sum change. It also shows character dialogs at league
 * begin and end and a locked-league dialog. DoLoad creates the store and the position array, so
 * handlers depend on it having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Jobs;
using FenriNo.Profile;
using FenriNo.Profile.Events;
using FenriNo.Skeleton.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.League.Client
{
    /// <summary>
    /// Manages League feature.
    /// </summary>
    public class ZLeagueManager : ZNewGlob<ZLeagueManager>,
        ZIEventHandler<ZProfileEventLeagueUpdated>,
        ZIEventHandler<ZProfileEventLeagueRewardsConsumed>,
        ZIEventHandler<ZProfileEventLeaguePositionChanged>,
        ZIEventHandler<ZProfileEventLevelChanged>,
        ZIEventHandler<ZProfileEventOrbsSumChanged>
    {
        /// <summary>
        /// Seconds a position change waits before all stored position-change events are removed.
        /// </summary>
        [SerializeField]
        private float _clearEventsTimeout = 30f;

        // Settings
        [SerializeField]
        private ZLeagueDialogDictionary _dictLeagueDialogsBegin = null;

        /// <summary>
        /// Dialog ids for end-of-league dialogs, keyed by league type. Types missing from it show
        /// nothing.
        /// </summary>
        [SerializeField]
        private ZLeagueDialogDictionary _dictLeagueDialogsEnd = null;

        /// <summary>
        /// Dialog ids for the locked-league dialog, indexed directly by currentLeagueType in
        /// ShowLeagueNotAvailable.
        /// </summary>
        [SerializeField]
        private ZLeagueDialogDictionary _dictLeagueDialogsLocked = null;

        // Data
        private ZProfileEventLeagueUpdated _leagueData = null;
        /// <summary>
        /// Created in DoLoad and disposed in DoUnload. It is the store the Handle methods add to
        /// and that ClearEvents prunes.
        /// </summary>
        private ZIEventHolder<ZIEvent> _eventHolder = null;

        private ZLeaguesHolderSettings _leaguesHolderSettings = null;

        /// <summary>
        /// Raised when league rewards are consumed.
        /// </summary>
        public event System.Action leagueFinished;
        /// <summary>
        /// Raised after lastPositionChanges has been updated, so listeners can read the new pair.
        /// </summary>
        public event System.Action leaguePositionChanged;

        #region Properties

        public ZIEventHolder<ZIEvent> eventHolder
        {
            get
            {
                return _eventHolder;
            }
        }

        /// <summary>
        /// Ranks data and Other data about the current league
        /// </summary>
        public ZProfileEventLeagueUpdated leagueData
        {
            get
            {
                return _leagueData;
            }
            set
            {
                _leagueData = value;
            }
        }

        public ZLeagueSettings.Type previousLeagueType
        {
            get
            {
                // Reads through _leagueData, so this property and the ones below need league data
                // to have been set.
                return (ZLeagueSettings.Type)_leagueData.previousLeagueSettings.id;
            }
        }

        public ZLeagueSettings.Type currentLeagueType
        {
            get
            {
                return (ZLeagueSettings.Type)_leagueData.currentLeagueSettings.id;
            }
        }

        public int levelForEnterLeague
        {
            get
            {
                return _leagueData.currentLeagueSettings.levelForEnter;
            }
        }

        public bool isLocked
        {
            get
            {
                // Returns false, not locked, when no league data has arrived yet.
                return _leagueData?.isLocked ?? false;
            }
        }

        public ZLeaguesHolderSettings leaguesHolderSettings
        {
            get
            {
                // Fetched once from the settings manager and then reused.
                if (_leaguesHolderSettings == null)
                {
                    _leaguesHolderSettings =
                        ZSettingsManager.instance.GetSettings<ZLeaguesHolderSettings>();
                }

                return _leaguesHolderSettings;
            }
        }

        /// <summary>
        /// Index 0 is the new position and index 1 the previous one. The same array is rewritten in
        /// place on every change, and it is null until DoLoad.
        /// </summary>
        int[] _lastPositionChanges;
        public int[] lastPositionChanges { get { return _lastPositionChanges; } }

        #endregion

        #region Common logic

        protected override void DoLoad()
        {
            _lastPositionChanges = new int[2];
            // The storage is named by this class's full type name.
            _eventHolder = new ZFileEventStorage<ZIEvent>(typeof(ZLeagueManager).FullName);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLeagueUpdated>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLeaguePositionChanged>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLevelChanged>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventOrbsSumChanged>(this);

            // profile_set triggers the first league check. OnProfileInited unsubscribes itself
            // after one call.
            this.SubscribeEvent("profile_set", this.OnProfileInited);
            this.SubscribeEvent("logout", this.OnProfileLogout);

            //Process the case with relaunch
            if (ZProfileManager.instance.isInited)
            {
                // Covers a profile that was already set before this subscription existed, so it
                // gets the same check with a null context.
                this.OnProfileInited(null);
            }
        }

        protected override void DoUnload()
        {
            _eventHolder.Dispose();
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLeagueUpdated>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLeaguePositionChanged>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLevelChanged>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventOrbsSumChanged>(this);

            this.TryUnsubscribeEvent("profile_set", this.OnProfileInited);
            this.TryUnsubscribeEvent("logout", this.OnProfileLogout);
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is reset. Only the begin and end
        /// dictionaries are replaced with empty ones.
        /// </summary>
        private void Reset()
        {
            _dictLeagueDialogsBegin = new ZLeagueDialogDictionary();
            _dictLeagueDialogsEnd = new ZLeagueDialogDictionary();
        }

        #endregion

        #region Function

        /// <summary>
        /// Begin dialogs are checked against the current league. End dialogs use the league before
        /// it: with a current enum value of 3 the key becomes 2. Two Wooden leagues in a row keep
        /// Wooden. A dialog is shown when its name is missing from the shown-list or mapped to
        /// false.
        /// </summary>
        public void TryShowPersonDialog(bool isLeagueBegin)
        {
            var key = currentLeagueType;
            Dictionary<string, bool> showedDialogList;

            if (isLeagueBegin)
            {
                showedDialogList = leagueData.showedDialogsBegin;
            }
            else
            {
                showedDialogList = leagueData.showedDialogsEnd;
                if (currentLeagueType == ZLeagueSettings.Type.Wooden && previousLeagueType == ZLeagueSettings.Type.Wooden)
                {
                    key = currentLeagueType;
                }
                else
                {
                    // Enum arithmetic assumes leagues are declared in order. If the current league
                    // is the lowest value, the key can fall outside the defined members, and
                    // ShowDialog then finds no entry.
                    key = currentLeagueType - 1;
                }
            }

            // Shown-state is tracked by the enum member's name, not its number.
            var dialogKey = key.ToString();

            if (showedDialogList.ContainsKey(dialogKey))
            {
                if (!showedDialogList[dialogKey])
                    ShowDialog(key, isLeagueBegin);
            }
            else
            {
                ShowDialog(key, isLeagueBegin);
            }


        }

        public void ShowLeagueNotAvailable()
        {
            var levelToUnlock = leagueData.currentLeagueSettings.levelForEnter.ToString();

            // Phrase slot 0 receives the entry level as text.
            Dictionary<int, string[]> phraseArgs = new Dictionary<int, string[]>()
            {
                {0, new[] { levelToUnlock}}
            };

            var dialogParams = new Dictionary<string, object>()
            {
                {"dialog_id", _dictLeagueDialogsLocked[currentLeagueType]},
                {"phrase_args", phraseArgs}
            };

            // After the dialog closes, the coroutine returns the UI to the previous screen in the
            // default group.
            StartCoroutine(CoShowNoAvailableDialog(dialogParams));
        }

        /// <summary>
        /// Removal is deferred by delay seconds through a coroutine, so StopAllCoroutines in the
        /// locked handler cancels a pending clear.
        /// </summary>
        public void ClearEvents<T>(float delay = 0f) where T : ZIEvent
        {
            StartCoroutine(CoWaitAndClearEvents<T>(delay));
        }

        public ZLeagueSettings GetLeagueSettings(ZLeagueSettings.Type leagueType)
        {
            // Matches settings whose numeric id equals the enum value.
            return leaguesHolderSettings.leagueSettingsList.Find(x => x.id == (int)leagueType);
        }

        #endregion

        #region Handlers

        private void OnProfileLogout(ZEventContext eventContext)
        {
            // On logout, stored position-change events are cleared with no delay.
            ClearEvents<ZProfileEventLeaguePositionChanged>(0);
        }

        private IEnumerator CoWaitAndClearEvents<T>(float delay) where T : ZIEvent
        {
            yield return new WaitForSeconds(delay);
            // The list is read only after the delay. A clear scheduled by an earlier change
            // therefore also removes events that arrived during its wait.
            var l = _eventHolder.Get<T>();
            // Iterating from the end keeps the remaining indices valid if removing from the holder
            // also shrinks this list.
            for (int i = l.Count - 1; i > -1; i--)
            {
                _eventHolder.Remove(l[i]);
            }

        }

        private IEnumerator CoCheckLeague()
        {
            var jobLeagueUpdate = new ZJobLeagueUpdate();
            yield return this.ScheduleAndWaitJob(jobLeagueUpdate);
            // The job's answer holds the update event that Handle below also stores, so both paths
            // set the same data.
            leagueData = jobLeagueUpdate.ans.leagueData;
        }

        private void ShowDialog(ZLeagueSettings.Type leagueType, bool isLeagueBegin)
        {
            ZLeagueDialogDictionary dialogKeyDictionary;
            if (isLeagueBegin)
            {
                dialogKeyDictionary = _dictLeagueDialogsBegin;
            }
            else
            {
                dialogKeyDictionary = _dictLeagueDialogsEnd;
            }

            // With no dialog configured for the type, nothing is shown and no command is
            // published.
            if (dialogKeyDictionary.ContainsKey(leagueType))
            {
                string dialogKey = dialogKeyDictionary[leagueType];
                StartCoroutine(CoShowDialog(dialogKey));

                var cmd = new ZProfileCmdLeagueDialogShow()
                {
                    leagueType = leagueType,
                    isLeagueBegin = isLeagueBegin
                };
                // The shown-state command is published right away, while the dialog job is only
                // starting.
                ZCommandBus.GetBus("appLogic").Publish(cmd);
            }
        }

        private IEnumerator CoShowDialog(string dialogKey)
        {
            var oJobShowDialog = new ZJobShowDialog(dialogKey);

            yield return this.ScheduleAndWaitJob(oJobShowDialog);
        }

        private IEnumerator CoShowNoAvailableDialog(Dictionary<string, object> dialogParams)
        {
            var oJobShowDialog = new ZJobShowDialog(dialogParams);

            yield return this.ScheduleAndWaitJob(oJobShowDialog);

            ZUiManager.instance.TryShowPreviousScreen(ZUiGroupKey.defaultGroup, "lobby_screen");
        }

        #endregion

        #region Handlers

        private void OnProfileInited(ZEventContext eventContext)
        {
            // Unsubscribing here means only the first profile_set after load triggers a check
            // through this path.
            this.TryUnsubscribeEvent("profile_set", this.OnProfileInited);

            StartCoroutine(CoCheckLeague());
        }

        #region ZIEventHandler Methods

        public void Handle(ZProfileEventLeagueUpdated message)
        {
            _leagueData = message;
            _eventHolder.Add(message);
            if (message.isLocked)
            {
                // A locked league stops every coroutine on this component, including pending event
                // clears, league checks and dialog flows.
                StopAllCoroutines();
            }
        }

        public void Handle(ZProfileEventLeagueRewardsConsumed message)
        {
            _eventHolder.Add(message);
            if (leagueFinished != null)
                leagueFinished();
        }

        public void Handle(ZProfileEventLeaguePositionChanged message)
        {
            // Written before the event fires so leaguePositionChanged listeners read the new pair.
            _lastPositionChanges[0] = message.newPosition;
            _lastPositionChanges[1] = message.previousPosition;
            _eventHolder.Add(message);
            if (leaguePositionChanged != null)
            {
                leaguePositionChanged();
            }
            // Each change schedules its own clear of all position-change events after
            // _clearEventsTimeout seconds.
            ClearEvents<ZProfileEventLeaguePositionChanged>(_clearEventsTimeout);
        }

        /// <summary>
        /// Any level change runs a fresh league update job.
        /// </summary>
        public void Handle(ZProfileEventLevelChanged message)
        {
            StartCoroutine(CoCheckLeague());
        }

        /// <summary>
        /// Any change in the orb sum also runs a fresh league update job.
        /// </summary>
        public void Handle(ZProfileEventOrbsSumChanged message)
        {
            StartCoroutine(CoCheckLeague());
        }

        #endregion ZIEventHandler Methods

        #endregion

    }
}
