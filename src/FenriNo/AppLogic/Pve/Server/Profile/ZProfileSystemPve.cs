/*
 * Keeps a player's PvE progress in the profile: star counts per level, the last played level,
 * levels opened by keys, and which location is current. It also moves the player to the next
 * location once the current location's gate conditions are met. Commands and events come from the
 * gameplay bus and from the profile dispatchers, and each handler writes into _dataProvider.data
 * and then publishes profile events or reward commands. Level results all pass through
 * SetLevelProgress, which raises stars, advances the last played level, then tries the gate and
 * otherwise unlocks the next level in the same location. Boss levels finish in two steps: the
 * game-finished handler caches the level settings, and the spin handler later reads that cache.
 */
using System;
using System.Collections.Generic; 
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Pve.Common.Settings.Ext;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Pvp.Common.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Messaging;
using FenriNo.Common.Utils;
using FenriNo.Gameplay.Logic.Manager;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.UnlockConditions;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.AppLogic.Reward.Common.Profile;

namespace FenriNo.AppLogic.Pve.Server.Profile
{
    public class ZProfileSystemPve : ZProfileSystemT<ZProfileData>
    , ZICommandHandler<ZGpCmdGameStart>
        , ZICommandHandler<ZProfileCmdPveCompleteCurrentLevel>
        , ZICommandHandler<ZProfileCmdPveCompleteLocationsLevels>
        , ZICommandHandler<ZProfileCmdPveLevelConstruct>
        , ZICommandHandler<ZProfileCmdPveConsumeInitDialog>
        , ZIEventHandler<ZGpEventGameStarted>
        , ZIEventHandler<ZGpEventGameFinished>
        , ZIEventHandler<ZGpEventSpinDone>
        , ZIEventHandler<ZProfileEventLeagueRewardsConsumed>
        , ZIEventHandler<ZProfileEventOrbsSumChanged>
    {
        /// <summary>
        /// Maps each gate condition's exact runtime type to the method that checks it. Lookup uses
        /// GetType(), so a subclass of a listed type is not matched and its condition is skipped.
        /// </summary>
        private Dictionary<Type, Func<ZIUnlockCondition, bool>> _unlockCheckMethods;

        /// <summary>
        /// Last game-finished event received, cleared again when a new game starts.
        /// </summary>
        private ZGpEventGameFinished _eventGameFinished;

        /// <summary>
        /// Settings of the PvE level from the last finished game. The spin handler reads its type
        /// and levelNo, so it must be set by a finished event before the spin arrives, and it is
        /// reset to null on every game start.
        /// </summary>
        private ZPveLevelSettings _levelSettings;
        /// <summary>
        /// Cached once in DoSetup and used by most level lookups; it is null after DoCleanup.
        /// </summary>
        private ZPveLevelSettingsHolder _levelSettingsHolder;
        private ZIPveBossNameProvider _nameProvider;

        protected override void DoSetup()
        {
            // Gameplay traffic always goes through the named "gameplay" bus, while the profile
            // commands and events below are wired only when a dispatcher is present.
            ZCommandBus.GetBus("gameplay").RegisterHandler<ZGpCmdGameStart>(this);
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdPveCompleteCurrentLevel>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdPveCompleteLocationsLevels>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdPveLevelConstruct>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdPveConsumeInitDialog>(this);
            }

            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGameStarted>(this);
            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGameFinished>(this);
            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventSpinDone>(this);
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);
                _eventDispatcher.RegisterHandler<ZProfileEventOrbsSumChanged>(this);
            }

            _unlockCheckMethods = new Dictionary<Type, Func<ZIUnlockCondition, bool>>
            {
                { typeof(ZPveCompleteLevelsUnlockCondition),    CheckPveLevelCompletedCondition },
                { typeof(ZReachLeagueUnlockCondition),          CheckWinLeagueCondition },
                { typeof(ZReachOrbsValueUnlockCondition),       CheckReachOrbValueCondition }
            };

            // Starts from an empty per-game cache so a previous session's finished level cannot
            // leak into spin handling.
            _eventGameFinished = null;
            _levelSettings = null;
            _levelSettingsHolder = ZSettingsManager.instance.GetSettings<ZPveLevelSettingsHolder>();
            _nameProvider = new ZPveBossNameLocalizationProvider();
        }
        protected override void DoCleanup()
        {
            // Unregisters exactly the handlers DoSetup registered, with the same dispatcher null
            // checks, so setup and cleanup stay symmetric.
            ZCommandBus.GetBus("gameplay").UnRegisterHandler<ZGpCmdGameStart>(this);
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdPveCompleteCurrentLevel>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdPveCompleteLocationsLevels>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdPveLevelConstruct>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdPveConsumeInitDialog>(this);
            }

            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGameStarted>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGameFinished>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventSpinDone>(this);
            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);
                _eventDispatcher.UnRegisterHandler<ZProfileEventOrbsSumChanged>(this);
            }

            _eventGameFinished = null;
            _levelSettings = null;
            _levelSettingsHolder = null;
        }

        /// <summary>
        /// Re-evaluates the current location's gate at start, so conditions met while this system
        /// was not running (league, orbs, stars) still move the player on.
        /// </summary>
        protected override void DoBegin()
        {
            TryUnlockCurrentGate();

        }

        /// <summary>
        /// Builds the gameplay mode for the requested level from its number and the stars earned
        /// before, with boss names from _nameProvider, and returns it only through the published
        /// event.
        /// </summary>
        public void Handle(ZProfileCmdPveLevelConstruct message)
        {
            ZGameplayModeSettings gameplayModeSettings = ZGameplayModeFactory
                .instance
                .CreatePve(message.pveLevelNo, message.previousStars, _nameProvider);

            PublishEvents(
                new ZProfileEvent[]
                {
                    new ZProfileEventPveLevelConstructed
                    {
                        gameplayModeSettings = gameplayModeSettings
                    }
                }
            );
        }

        public void Handle(ZGpCmdGameStart cmdGameStart)
        {
            if (cmdGameStart.gameplayModeSettings.type == ZGameplayModeType.Pve)
            {
                // The level number travels as a string in the mode context under
                // "pve_level_played"; int.Parse throws if the entry is not a number.
                int levelPlayed = int.Parse(cmdGameStart.gameplayModeSettings.context["pve_level_played"]);
                // Each level is recorded and announced at most once, so replaying a level opened
                // by key publishes nothing new.
                if(!_dataProvider.data.pve.levelsOpenedByKeys.Contains(levelPlayed))
                {
                    _dataProvider.data.pve.levelsOpenedByKeys.Add(levelPlayed);
                    ZProfileEventPveLevelOpenedByKey eventLevelOpened = new ZProfileEventPveLevelOpenedByKey() { unlockedLevel = levelPlayed };
                    PublishEvents(new ZProfileEvent[] { eventLevelOpened });
                }
                
                // Only a profile with no current location picks one up here. If the level is not
                // in the settings, TryGetLocationIdByLevel returns an empty string and the
                // location stays empty.
                if (_dataProvider.data.pve.currentLocationId == string.Empty)
                {
                    string locationId = TryGetLocationIdByLevel(levelPlayed);
                    _dataProvider.data.pve.currentLocationId = locationId;
                }
            }
        }

        public void Handle(ZProfileCmdPveCompleteCurrentLevel message)
        {
            SetLevelProgress(message.pveLevelNo, 3);
        }

        public void Handle(ZProfileCmdPveCompleteLocationsLevels message)
        {
            // Levels belong to a location by sharing its skin, so this takes every level whose
            // skin matches the location's skin and marks each as completed.
            List<ZPveLevelSettings> levelsInCurrentLocation = _levelSettingsHolder.pveLevelSettingsList.FindAll(x => x.skin == ZPveSettingsUtil.GetSkinByLocationId(message.locationId));
            
            foreach (var level in levelsInCurrentLocation)
            {
                SetLevelProgress(level.levelNo, 3);
            }
        }

        public void Handle(ZProfileCmdPveConsumeInitDialog message)
        {
            _dataProvider.data.pve.isInitDialogShowed = message.isInitDialogShowed;
            ZProfileEventPveInitDialogShowed eventShowed = new ZProfileEventPveInitDialogShowed() { isInitDialogShowed = _dataProvider.data.pve.isInitDialogShowed };
            PublishEvents(new ZProfileEvent[] { eventShowed });
        }

        public void Handle(ZGpEventGameStarted message)
        {
            // A new game invalidates the cached result of the previous one, so the spin handler
            // cannot act on stale level settings.
            _eventGameFinished = null;
            _levelSettings = null;
        }

        public void Handle(ZGpEventGameFinished message)
        {
            _eventGameFinished = message;

            if (message.gameplayModeSettings.type == ZGameplayModeType.Pve)
            {
                int levelPlayed = int.Parse(message.gameplayModeSettings.context["pve_level_played"]);
                _levelSettings = _levelSettingsHolder.pveLevelSettingsList.Find(x => x.levelNo == levelPlayed);
                
                // Only a successful Normal level is completed and rewarded here. A failed level,
                // and any Boss level even if successful, goes to the else branch with -1, which
                // only marks the level unlocked if it has no entry and never lowers existing
                // stars.
                if (message.isSuccessful && _levelSettings.type == ZPveLevelSettings.Type.Normal)
                {
                    SetLevelProgress(_levelSettings.levelNo, 3);
                                        
                    ZProfileCmdRewardEnroll cmdRewardEnroll = new ZProfileCmdRewardEnroll()
                    {
                        rewards = message.rewards.ToArray(),
                        source = "pve"
                    };
                    PublishCommands(new ZProfileCmd[] { cmdRewardEnroll });
                }
                else
                {
                    SetLevelProgress(_levelSettings.levelNo, -1);
                }

                // Counts every finished PvE game, won or lost.
                _dataProvider.data.pve.modesPlayStatistic[ZGameplayModeType.Pve]++;

                PublishEvents(new ZProfileEvent[]
                {
                    new ZProfileEventPveDataChanged
                    {
                        data = _dataProvider.data.pve, initiator = "pve"
                    }
                });
            }
        }
        public void Handle(ZGpEventSpinDone message)
        {
            // Only Boss levels are settled by the spin; this relies on _levelSettings cached by
            // the preceding game-finished event.
            if (message.gameplayModeType == ZGameplayModeType.Pve && _levelSettings.type == ZPveLevelSettings.Type.Boss)
            {                
                if (message.isSuccessful)
                {
                    // A successful spin resets the shared spinIndex in the PvP data to 0, and each
                    // failed spin increments it, so it counts consecutive misses.
                    _dataProvider.data.pvp.spinIndex = 0;

                    SetLevelProgress(_levelSettings.levelNo, 3);

                    ZProfileCmdRewardEnroll cmdRewardEnroll = new ZProfileCmdRewardEnroll()
                    {
                        rewards = message.rewards.ToArray(),
                        source = "pve"
                    };
                    PublishCommands(new ZProfileCmd[] { cmdRewardEnroll });
                }
                else
                {
                    _dataProvider.data.pvp.spinIndex++;
                }

                // Published for both outcomes because spinIndex changed either way.
                PublishEvents(new ZProfileEventPvpDataChanged()
                {
                    data = _dataProvider.data.pvp,
                    initiator = "pve"
                });
            }
        }

        /// <summary>
        /// League and orb changes can satisfy gate conditions, so both events just re-run the gate
        /// check.
        /// </summary>
        public void Handle(ZProfileEventLeagueRewardsConsumed message)
        {
            TryUnlockCurrentGate();
        }
        public void Handle(ZProfileEventOrbsSumChanged message)
        {
            TryUnlockCurrentGate();
        }

        /// <summary>
        /// Applies a level result. stars is 3 for a completed level and -1 for a failed or
        /// unfinished one. The last played level moves only on a positive result, and the change
        /// event is published even when the value did not change.
        /// </summary>
        private void SetLevelProgress(int levelNo, int stars)
        {
            TrySetLevelStars(levelNo, stars);

            int prevLastPlayedLevel = _dataProvider.data.pve.lastPlayedLevel;
            if (stars > 0)
            {
                // Example: completing level 4 with 3 stars moves lastPlayedLevel to 5 if a level 5
                // exists in the settings, even when level 5 lies in another location.
                int newLevel = levelNo + 1;
                if(_levelSettingsHolder.pveLevelSettingsList.Find(x => x.levelNo == newLevel) != null)
                {
                    _dataProvider.data.pve.lastPlayedLevel = newLevel;
                }
            }

            PublishEvents(new ZProfileEvent[]
            {
                new ZProfileEventPveLastPlayedLevelChanged
                {
                    lastPlayedLevelOld = prevLastPlayedLevel,
                    lastPlayedLevelNew = _dataProvider.data.pve.lastPlayedLevel
                }
            });

            // If the gate opened, the in-location next level is not unlocked here; a location
            // change unlocks the next location's first level instead. Otherwise, for stars of 0 or
            // more, the following level in the same location is unlocked.
            if (!TryUnlockCurrentGate())
            {
                TryUnlockNextLevel(levelNo, stars);
            }
        }

        /// <summary>
        /// Stars only ever go up. An absent entry means locked, -1 means unlocked but not
        /// completed, and 3 means completed. Example: a stored 3 followed by -1 keeps 3 and
        /// publishes nothing.
        /// </summary>
        private void TrySetLevelStars(int levelNo, int newStarsCount)
        {
            if (!_dataProvider.data.pve.levelsProgress.ContainsKey(levelNo) || _dataProvider.data.pve.levelsProgress[levelNo] < newStarsCount)
            {
                _dataProvider.data.pve.levelsProgress[levelNo] = newStarsCount;

                PublishEvents(new ZProfileEvent[]
                {
                    new ZProfileEventPveLevelProgressChanged()
                    {
                        levelNo = levelNo, starsCount = newStarsCount
                    }
                });
            }
        }
        /// <summary>
        /// -1 is the "no next level" sentinel; a negative stars value unlocks nothing.
        /// </summary>
        private void TryUnlockNextLevel(int playedLevel, int stars)
        {
            int nextLevelNo = -1;
            if (stars >= 0)
            {
                nextLevelNo = TryGetNextLevelInLocation(playedLevel);
                if (nextLevelNo != -1 && IsLevelLocked(nextLevelNo))
                {
                    UnlockLevel(nextLevelNo);
                }
            }
        }

        /// <summary>
        /// Reads the settings holder from the manager rather than the cached field. Returns an
        /// empty string when the level number is not configured.
        /// </summary>
        private string TryGetLocationIdByLevel(int levelNo)
        {
            string locationId = string.Empty;
            ZPveLevelSettings levelSetting = ZSettingsManager
                .instance
                .GetSettings<ZPveLevelSettingsHolder>()
                .pveLevelSettingsList
                .Find(x => x.levelNo == levelNo);

            if (levelSetting != null)
            {
                locationId = ZPveSettingsUtil.GetLocationIdBySkin(levelSetting.skin);
            }

            return locationId;
        }
        /// <summary>
        /// Returns the next level number only when that level exists and shares the current level's
        /// skin, that is the same location. Example: level 7 is the last of its skin and level 8
        /// has another skin, so this returns -1.
        /// </summary>
        private int TryGetNextLevelInLocation(int levelNo)
        {
            int nextLevelNo = -1;
            ZPveLevelSettingsHolder zPveLevelSettingsHolder = ZSettingsManager
            .instance
            .GetSettings<ZPveLevelSettingsHolder>();

            ZPveLevelSettings currentSettings =
                zPveLevelSettingsHolder.pveLevelSettingsList.Find(x => x.levelNo == levelNo);

            ZPveLevelSettings nextSettings =
                zPveLevelSettingsHolder.pveLevelSettingsList.Find(x => x.levelNo == levelNo + 1);

            if (currentSettings != null &&
                nextSettings != null &&
                currentSettings.skin == nextSettings.skin)
            {
                nextLevelNo = nextSettings.levelNo;
            }

            return nextLevelNo;
        }
        /// <summary>
        /// A level is locked exactly when it has no entry in levelsProgress; any stored value,
        /// including -1, counts as unlocked.
        /// </summary>
        private bool IsLevelLocked(int levelNo)
        {
            return !_dataProvider.data.pve.levelsProgress.ContainsKey(levelNo);
        }

        /// <summary>
        /// Makes sure the current location has a progress entry, defaulting to false, before
        /// checking its gate.
        /// </summary>
        private bool TryUnlockCurrentGate()
        {
            var locationId = _dataProvider.data.pve.currentLocationId;
            if (!_dataProvider.data.pve.locationsProgress.ContainsKey(locationId))
            {
                _dataProvider.data.pve.locationsProgress.Add(locationId, false);
            }

            bool isGateUnlocked = true;
            // All known conditions must pass (logical AND), and the loop stops at the first
            // failure. Conditions with no registered checker are skipped, so an empty list, or a
            // list of only unknown types, opens the gate.
            foreach (var condition in GetCurrentGateCondition().conditionList)
            {
                if(_unlockCheckMethods.ContainsKey(condition.GetType()))
                {
                    if(!_unlockCheckMethods[condition.GetType()].Invoke(condition))
                    {
                        isGateUnlocked = false;
                        break;
                    }
                }
            }
            

            // The return value reports whether the conditions passed, and it is true even when no
            // different next location exists to move to.
            if (isGateUnlocked) 
            {
                _dataProvider.data.pve.locationsProgress[locationId] = true;

                var nextLocationId = GetNextLocationId(locationId);
                // A location switch happens only when the next id differs from the current one. It
                // updates currentLocationId before unlocking that location's first level and
                // publishing the change.
                if (nextLocationId != _dataProvider.data.pve.currentLocationId)
                {
                    _dataProvider.data.pve.currentLocationId = nextLocationId;
                    UnlockFirstLevelOfLocation(nextLocationId);

                    PublishEvents(new ZProfileEvent[]
                    {
                        new ZProfileEventPveLocationUnlocked()
                        {
                            newLocationId = _dataProvider.data.pve.currentLocationId,
                            oldLocationId = locationId
                        }
                    });
                }
            }

            return isGateUnlocked;
        }
        /// <summary>
        /// True only when the location has an entry and that entry is true; a missing entry counts
        /// as not unlocked.
        /// </summary>
        private bool IsLocationUnlocked(string locationId)
        {
            return _dataProvider.data.pve.locationsProgress.ContainsKey(locationId) && _dataProvider.data.pve.locationsProgress[locationId] == true;
        }

        /// <summary>
        /// Writes -1 unconditionally, replacing any stored stars. TryUnlockNextLevel checks
        /// IsLevelLocked first, but UnlockFirstLevelOfLocation calls this without that check.
        /// </summary>
        private void UnlockLevel(int levelNo)
        {
            _dataProvider.data.pve.levelsProgress[levelNo] = -1;

            PublishEvents(new ZProfileEvent[]
            {
                    new ZProfileEventPveLevelUnlocked()
                    {
                        unlockdeLevel = levelNo
                    }
            });
        }

        /// <summary>
        /// Looks up the location by id with Find and reads its combined condition;
        /// GetCurrentGateCondition does the same for currentLocationId.
        /// </summary>
        private ZPveComboUnlockCondition GetGateCondition(string locationId)
        {
            return ZSettingsManager.instance.GetSettings<ZPveLocationSettingsHolder>().pveLocationSettingsList.Find(x => x.idLocation == locationId).condition;
        }
        private ZPveComboUnlockCondition GetCurrentGateCondition()
        {
            return ZSettingsManager.instance.GetSettings<ZPveLocationSettingsHolder>().pveLocationSettingsList.Find(x => x.idLocation == _dataProvider.data.pve.currentLocationId).condition;
        }
        /// <summary>
        /// The order of pveLocationSettingsList defines the location sequence, and NextOf gives the
        /// entry after the one for locationId.
        /// </summary>
        private string GetNextLocationId(string locationId)
        {
            var zPveLocationSettingsHolder = ZSettingsManager.instance.GetSettings<ZPveLocationSettingsHolder>();
            var locSettings = zPveLocationSettingsHolder.pveLocationSettingsList.Find(x => x.idLocation == locationId);
            return zPveLocationSettingsHolder.pveLocationSettingsList.NextOf(locSettings).idLocation;
        }
        /// <summary>
        /// Passes only when every level sharing the location's skin has exactly 3 stars; a missing
        /// entry or -1 fails. A location with no configured levels passes.
        /// </summary>
        private bool CheckPveLevelCompletedCondition(ZIUnlockCondition condition)
        {
            bool isConditionCompleted = false;
            var pveCompleteLevelsUnlockCondition = condition as ZPveCompleteLevelsUnlockCondition;
            if (pveCompleteLevelsUnlockCondition != null)
            {
                var levelsInLocation = _levelSettingsHolder.pveLevelSettingsList.FindAll(x => x.skin == ZPveSettingsUtil.GetSkinByLocationId(pveCompleteLevelsUnlockCondition.locationId));
                var levelProgress = true;
                foreach (var level in levelsInLocation)
                {
                    if (!_dataProvider.data.pve.levelsProgress.ContainsKey(level.levelNo) || (_dataProvider.data.pve.levelsProgress.ContainsKey(level.levelNo) && _dataProvider.data.pve.levelsProgress[level.levelNo] != 3))
                    {
                        levelProgress = false;
                    }
                }
                isConditionCompleted = levelProgress;
            }
            return isConditionCompleted;
        }
        /// <summary>
        /// Compares the current league id with the condition's league type cast to int, using
        /// strict greater-than. Example: a league type worth 2 needs leagueIdCurrent of 3 or more.
        /// </summary>
        private bool CheckWinLeagueCondition(ZIUnlockCondition condition)
        {
            bool isCompleted = false;
            ZReachLeagueUnlockCondition pveReachLeagueUnlockCondition = condition as ZReachLeagueUnlockCondition;
            if (pveReachLeagueUnlockCondition != null)
            {
                isCompleted = _dataProvider.data.league.leagueIdCurrent > (int)pveReachLeagueUnlockCondition.leagueType;
            }

            return isCompleted;
        }
        /// <summary>
        /// Passes when the sum of all orbs in the ritual container reaches the configured value;
        /// equality is enough.
        /// </summary>
        private bool CheckReachOrbValueCondition(ZIUnlockCondition condition)
        {
            bool isCompleted = false;
            ZReachOrbsValueUnlockCondition pveReachOrbsValueUnlockCondition = condition as ZReachOrbsValueUnlockCondition;
            if (pveReachOrbsValueUnlockCondition != null)
            {
                isCompleted = _dataProvider.data.ritual.orbsContainer.Sum() >= pveReachOrbsValueUnlockCondition.value;
            }

            return isCompleted;
        }
        /// <summary>
        /// The first level is the first entry in list order with the location's skin, not the
        /// lowest level number.
        /// </summary>
        private void UnlockFirstLevelOfLocation(string locationId)
        {
            var firstlevel = _levelSettingsHolder.pveLevelSettingsList.Find(x => x.skin == ZPveSettingsUtil.GetSkinByLocationId(locationId));
            UnlockLevel(firstlevel.levelNo);
        }
    }
}
