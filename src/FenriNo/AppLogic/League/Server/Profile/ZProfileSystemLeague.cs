/*
 * Keeps the player's league standing in the profile. On each update it uses a fixed start date and
 * the current league's duration to decide whether the current cycle has ended, simulates bot
 * opponents over the elapsed time, ranks the roster and publishes league events. UpdateLeagueData
 * drives the work: it pops the current league's saved roster through GetUserSettingsList and runs
 * CalculateLeagueProgress. When a cycle ends, it uses HandleEndedLeague and CalculateLeagueResults
 * to pick rewards and move the player up or down before starting the next league. The player's
 * rating is the orb total gained since a baseline kept in the profile, and bots advance through
 * random timed actions. Rosters, ranks, lock state and timestamps live in the profile data, while
 * bot online flags are cached in memory.
 */
using System;
using FenriNo.AppLogic.Bot.League.Common.Settings;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Reward.Common.Profile;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Utils;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Model;
using JalriNor.Global;
using JalriNor.Skeleton;
using JalriNor.User;
using ZLeagueBotSettings = FenriNo.AppLogic.Bot.League.Common.Settings.ZLeagueBotSettings;
using ZLeaguesBotHolderSettings = FenriNo.AppLogic.Bot.League.Common.Settings.ZLeaguesBotHolderSettings;

namespace FenriNo.AppLogic.League.Server.Profile
{
  /// <summary>
  /// Handles the league update and dialog-shown commands once DoSetup has registered it; all
  /// persistent state is read and written through the profile data from _dataProvider.
  /// </summary>
  public class ZProfileSystemLeague: ZProfileSystemT<ZProfileData>,
    ZICommandHandler<ZCmdLeagueUpdate>,
    ZICommandHandler<ZProfileCmdLeagueDialogShow>
  {
    #region Constants and Fields

    /// <summary>
    /// Orbs gained since the league's baseline: the ritual orb container's sum minus
    /// initialOrbCount, which TryStartLeague and TryUnlockCurrentLeague reset to the current sum.
    /// E.g. 130 orbs now against a baseline of 100 gives 30; spending orbs can make it negative.
    /// </summary>
    int leaguePlayerRating
    {
      get
      {
        return _dataProvider.data.ritual.orbsContainer.Sum() - profileLeague.initialOrbCount;
      }
    }
    ZProfileDataLeague profileLeague
    {
      get
      {
        return _dataProvider.data.league;
      }
    }
    /// <summary>
    /// Anchor for every cycle calculation; all seconds-from-start values in this class count from
    /// this date.
    /// </summary>
    DateTime leaguesStartDate { get { return _leaguesStartDate.GetDate(); } }
    /// <summary>
    /// Looked up from the current league on every read, so once HandleEndedLeague moves
    /// leagueIdCurrent, all later cycle arithmetic uses the new league's duration. The value is
    /// also written into _leagueDuration.
    /// </summary>
    TimeSpan leagueDuration
    {
      get
      {
        _leagueDuration = TryGetLeagueSettings(profileLeague.leagueIdCurrent).duration;
        return _leagueDuration;
      }
    }
    /// <summary>
    /// Built once on first use, with one entry per ZLeagueSettings.Type value keyed by its integer.
    /// Slot 0 holds the Normal settings and slot 1 the Agressive settings, the order
    /// SelectBotSettings depends on. A missing settings entry is stored as null because List.Find
    /// returns the default.
    /// </summary>
    Dictionary<int, ZLeagueBotSettings[]> botSettings
    {
      get
      {
        if(_botSettings == null)
        {
          _botSettings = new Dictionary<int, ZLeagueBotSettings[]>();

          foreach(ZLeagueSettings.Type type in Enum.GetValues(typeof(ZLeagueSettings.Type)))
          {
            int id = (int)type;

            ZLeagueBotSettings[] array = new ZLeagueBotSettings[2];

            array[0] = GetBotSettings(id, ZLeagueBotSettings.BehaviourType.Normal);
            array[1] = GetBotSettings(id, ZLeagueBotSettings.BehaviourType.Agressive);

            _botSettings.Add(id, array);
          }
        }

        return _botSettings;
      }
    }
    #endregion

    #region Methods

    #region Framework

    /// <summary>
    /// Registers for both commands only when a dispatcher exists; DoCleanup undoes exactly these
    /// registrations.
    /// </summary>
    protected override void DoSetup()
    {
      if(_commandDispatcher != null)
      {
        _commandDispatcher.RegisterHandler<ZCmdLeagueUpdate>(this);
        _commandDispatcher.RegisterHandler<ZProfileCmdLeagueDialogShow>(this);
      }
    }

    protected override void DoCleanup()
    {
      if(_commandDispatcher != null)
      {
        _commandDispatcher.UnRegisterHandler<ZCmdLeagueUpdate>(this);
        _commandDispatcher.UnRegisterHandler<ZProfileCmdLeagueDialogShow>(this);
      }
    }

    /// <summary>
    /// The name is cached before the first update because GetLeagueUsers copies it into newly built
    /// rosters; this update does not force the league to finish.
    /// </summary>
    protected override void DoBegin()
    {
      _playerName = _dataProvider.data.user.name;

      UpdateLeagueData(false);
    }
    #endregion

    #region Logic
    public void Handle(ZCmdLeagueUpdate message)
    {
      UpdateLeagueData(message.forceFinishLeague);
    }

    /// <summary>
    /// Records that the begin or end dialog for a league type was shown, keyed by the enum's name.
    /// Setting or adding true makes repeated commands harmless, and the dictionaries are copied
    /// into each update event.
    /// </summary>
    public void Handle(ZProfileCmdLeagueDialogShow message)
    {
      string leagueType = message.leagueType.ToString();
      if(message.isLeagueBegin)
      {
        if(_dataProvider.data.league.showedDialogsBegin.ContainsKey(leagueType))
        {
          _dataProvider.data.league.showedDialogsBegin[leagueType] = true;
        }
        else
        {
          _dataProvider.data.league.showedDialogsBegin.Add(leagueType, true);
        }
      }
      else
      {
        if(_dataProvider.data.league.showedDialogsEnd.ContainsKey(leagueType))
        {
          _dataProvider.data.league.showedDialogsEnd[leagueType] = true;
        }
        else
        {
          _dataProvider.data.league.showedDialogsEnd.Add(leagueType, true);
        }
      }
    }

    /// <summary>
    /// All terms are seconds from the start date: the end of the current cycle minus the time
    /// elapsed. E.g. with a 604800-second duration and 864000 seconds elapsed, the finished part is
    /// 604800, the end is 1209600 and the result is 345600.
    /// </summary>
    public double GetLeftMinutes()
    {
      double endSeconds = GetFinishedLeagueSeconds() + leagueDuration.TotalSeconds;
      double passedSeconds = GetSecsFromLaunchDate();

      return endSeconds - passedSeconds;
    }

    /// <summary>
    /// Chest rewards are filtered out of the enroll command, but the consumed event carries the
    /// full list. leagueIdPrevious gives the type because HandleEndedLeague has already moved the
    /// current id past the finished league.
    /// </summary>
    void ConsumeRewards(ZProfileEventLeagueUpdated profileEventLeagueUpdated)
    {
      PublishCommands(new ZProfileCmdRewardEnroll()
      {
        rewards = profileEventLeagueUpdated.finishedLeagueRewards.Where(
          delegate (ZRewardBaseSettings x)
          {
            return !(x is FenriNo.AppLogic.Chest.Common.Reward.ZRewardChestSettings);
          }).ToArray(),
        source = "league"
      });

      PublishEvents(new ZProfileEventLeagueRewardsConsumed()
      {
        orbNumber = profileEventLeagueUpdated.finishedLeagueOrbsCount,
        rank = profileEventLeagueUpdated.finishedLeaguePosition,
        leagueChanges = profileEventLeagueUpdated.leagueChanges,
        leagueType = GetLeagueType(profileLeague.leagueIdPrevious),
        rewards = profileEventLeagueUpdated.finishedLeagueRewards,
        leagueUserSettingsFinished = profileEventLeagueUpdated.leagueUserSettingsFinished
      });
    }

    void UpdateLeagueData(bool forceFinishLeague)
    {
      ZProfileEventLeagueUpdated profileEventLeagueUpdated;

      // On the very first update there is nothing to finish: ProcessFirstRun starts the current
      // league and simulates the time already spent in the cycle.
      if(profileLeague.isFirstUpdate)
      {
        profileEventLeagueUpdated = ProcessFirstRun();
        profileLeague.lastUpdatedTime = GetNowDateTime();
      }
      else
      {
        // CheckEndLeague and GetPassedSeconds must run before lastUpdatedTime is overwritten,
        // because GetPassedSeconds reads the previous timestamp. diffTime is the full gap since
        // the last update.
        bool isEnded = CheckEndLeague(forceFinishLeague);
        double passedSeconds = GetPassedSeconds(forceFinishLeague);
        TimeSpan diffTime = GetNowDateTime() - profileLeague.lastUpdatedTime;
        profileLeague.lastUpdatedTime = GetNowDateTime();

        // Pops the current league's saved roster out of the profile, or builds a fresh one.
        List<ZLeagueUserSettings> listUserSettings = GetUserSettingsList();
        if(isEnded)
        {
          // HandleEndedLeague moves leagueIdCurrent by the promotion result, so the next call
          // fetches the roster for the new current league. If the player stays, the saved roster
          // was already popped, so a new roster with fresh bots is built.
          profileEventLeagueUpdated = HandleEndedLeague(listUserSettings, forceFinishLeague, diffTime.TotalSeconds);

          listUserSettings = GetUserSettingsList();

          // TryStartLeague resets the orb baseline. On success the roster is fetched again so that
          // the player's rating comes from that new baseline; because each call pops or rebuilds,
          // the roster from the line above is discarded.
          if(TryStartLeague(profileLeague.leagueIdCurrent, profileLeague.leagueIdPrevious))
          {
            listUserSettings = GetUserSettingsList();
          }
        }
        else
        {
          profileEventLeagueUpdated = new ZProfileEventLeagueUpdated();
        }

        // A locked league is checked against the player's level again on every update.
        if(profileLeague.isLocked)
        {
          if(TryUnlockCurrentLeague())
          {
            // A league that was just unlocked starts from zero: every roster rating is cleared,
            // and only the time since the current cycle began is simulated.
            listUserSettings = GetUserSettingsList();
            foreach(ZLeagueUserSettings userSettings in listUserSettings)
            {
              userSettings.rating = 0;
            }

            double unlockPassedSeconds = 0;

            // Seconds into the current cycle; e.g. 10 days elapsed with a 7-day duration gives 3
            // days.
            TimeSpan spentTime = GetNowDateTime().Subtract(leaguesStartDate);
            unlockPassedSeconds = spentTime.TotalSeconds - GetFinishedLeagueSeconds();

            profileEventLeagueUpdated.leagueUserSettings = CalculateLeagueProgress(unlockPassedSeconds, profileLeague.leagueIdCurrent, listUserSettings);
          }
          else
          {
            // Still locked: the roster keeps progressing over the span returned by
            // GetPassedSeconds.
            profileEventLeagueUpdated.leagueUserSettings = CalculateLeagueProgress(passedSeconds, profileLeague.leagueIdCurrent, listUserSettings);
          }
        }
        else
        {
          profileEventLeagueUpdated.leagueUserSettings = CalculateLeagueProgress(passedSeconds, profileLeague.leagueIdCurrent, listUserSettings);
        }
      }

      // Dictionary.Add throws on an existing key, so this relies on GetUserSettingsList having
      // already popped the current league's saved list on every path above. Any new path must
      // fetch the list once before reaching here. It is added back before the publish, which
      // saves the profile.
      profileLeague.leaguesUserSettings.Add(profileLeague.leagueIdCurrent.ToString(), profileEventLeagueUpdated.leagueUserSettings);

      // The event carries the roster just saved. Rewards are consumed only when a cycle ended, and
      // rank tracking runs last, on the saved roster.
      PrepareAndPublishUpdateEvent(profileEventLeagueUpdated);

      if(profileEventLeagueUpdated.isResultsAvailable)
      {
        ConsumeRewards(profileEventLeagueUpdated);
      }

      ProcessRankUpdate();

      profileLeague.isFirstUpdate = false;
    }

    /// <summary>
    /// The settings id is cast to the enum, so every league id is expected to be a valid
    /// ZLeagueSettings.Type value.
    /// </summary>
    ZLeagueSettings.Type GetLeagueType(int leagueId)
    {
      return (ZLeagueSettings.Type)TryGetLeagueSettings(leagueId).id;
    }

    /// <summary>
    /// The position is the 1-based index of the first non-bot entry in the saved roster, which
    /// CalculateLeagueProgress has sorted. A changed position is stored and announced. The first
    /// position seen in a league is stored without an event, which is why HandleEndedLeague drops
    /// the stored rank of a league the player leaves.
    /// </summary>
    void ProcessRankUpdate()
    {
      string leagueId = profileLeague.leagueIdCurrent.ToString();
      ZLeagueUserSettings playerSettings = profileLeague.leaguesUserSettings[leagueId].Find((a) => {return !a.isBot; });
      int newPosition = profileLeague.leaguesUserSettings[leagueId].IndexOf(playerSettings) + 1;

      if(profileLeague.leagueRank.ContainsKey(leagueId))
      {
        int oldPosition = profileLeague.leagueRank[leagueId];

        if(newPosition != oldPosition)
        {
          profileLeague.leagueRank[leagueId] = newPosition;

          PublishEvents(new ZProfileEventLeaguePositionChanged()
          {
            previousPosition = oldPosition,
            newPosition = newPosition
          });
        }
      }
      else
      {
        profileLeague.leagueRank.Add(leagueId, newPosition);
      }
    }

    /// <summary>
    /// Passing -1 as the previous id means the start check only compares the player's level with
    /// the league's entry level. TryStartLeague also sets the orb baseline, so the player begins
    /// with a rating of zero.
    /// </summary>
    ZProfileEventLeagueUpdated ProcessFirstRun()
    {
      ZProfileEventLeagueUpdated profileLeagueUpdated = new ZProfileEventLeagueUpdated();

      TryStartLeague(profileLeague.leagueIdCurrent, -1);

      List<ZLeagueUserSettings> listUserSettings = GetUserSettingsList();

      double passedSeconds = GetPassedSeconds(false);
      profileLeagueUpdated.leagueUserSettings = CalculateLeagueProgress(passedSeconds, profileLeague.leagueIdCurrent, listUserSettings);
      return profileLeagueUpdated;
    }

    /// <summary>
    /// timeLeft is measured from lastUpdatedTime, which UpdateLeagueData stamps just before this
    /// call.
    /// </summary>
    void PrepareAndPublishUpdateEvent(ZProfileEventLeagueUpdated leagueUpdatedProfileEvent)
    {
      leagueUpdatedProfileEvent.previousLeagueSettings = TryGetLeagueSettings(profileLeague.leagueIdPrevious);
      leagueUpdatedProfileEvent.currentLeagueSettings = TryGetLeagueSettings(profileLeague.leagueIdCurrent);
      leagueUpdatedProfileEvent.timeLeft = GetEndingDuration();
      leagueUpdatedProfileEvent.showedDialogsBegin = profileLeague.showedDialogsBegin;
      leagueUpdatedProfileEvent.showedDialogsEnd = profileLeague.showedDialogsEnd;
      leagueUpdatedProfileEvent.isLocked = profileLeague.isLocked;

      PublishEvents(leagueUpdatedProfileEvent);
    }

    /// <summary>
    /// Unlocks on the level requirement alone, without the won-leagues check that
    /// IsLeagueStartPossible applies. Unlocking resets the orb baseline, so the rating counts from
    /// this moment.
    /// </summary>
    bool TryUnlockCurrentLeague()
    {
      bool result = false;

      if(profileLeague.isLocked)
      {
        profileLeague.isLocked = !IsLeagueAvailableByLevel(profileLeague.leagueIdCurrent);

        if(!profileLeague.isLocked)
        {
          result = true;
          profileLeague.initialOrbCount = _dataProvider.data.ritual.orbsContainer.Sum();
        }
      }

      return result;
    }

    /// <summary>
    /// Sets isLocked from IsLeagueStartPossible and resets the orb baseline in both outcomes, even
    /// when the league stays locked.
    /// </summary>
    bool TryStartLeague(int leagueIdToStart, int leagueIdPrevious)
    {
      bool result = false;

      if(IsLeagueStartPossible(leagueIdToStart, leagueIdPrevious))
      {
        profileLeague.isLocked = false;
        result = true;
      }
      else
      {
        profileLeague.isLocked = true;
      }

      profileLeague.initialOrbCount = _dataProvider.data.ritual.orbsContainer.Sum();

      return result;
    }

    /// <summary>
    /// Moving to a different league only needs the player's level. Staying in the same league is
    /// allowed only if its id is absent from wonLeaguesList, whatever the level; e.g. if
    /// wonLeaguesList holds 2 and the player stays in league 2, the league is locked.
    /// </summary>
    bool IsLeagueStartPossible(int leagueIdToStart, int leagueIdPrevious)
    {
      bool result = false;

      bool levelLeagueUnlocked = IsLeagueAvailableByLevel(leagueIdToStart);

      if(leagueIdToStart != leagueIdPrevious)
      {
        if(levelLeagueUnlocked)
        {
          result = true;
        }
      }
      else
      {
        if(!_dataProvider.data.league.wonLeaguesList.Contains(leagueIdToStart))
        {
          result = true;
        }
      }

      return result;
    }

    bool IsLeagueAvailableByLevel(int leagueId)
    {
      bool result = false;

      ZLeagueSettings leagueSettings = TryGetLeagueSettings(leagueId);

      if(_dataProvider.data.progress.level >= leagueSettings.levelForEnter)
      {
        result = true;
      }

      return result;
    }

    /// <summary>
    /// Ties are ordered with the player before bots, because false sorts before true;
    /// CalculateLeagueProgress instead puts bots first on equal ratings. This call removes the
    /// roster from the profile, so it must be added back, as UpdateLeagueData does.
    /// </summary>
    List<ZLeagueUserSettings> GetUserSettingsList()
    {
      int leagueId = profileLeague.leagueIdCurrent;
      ZLeagueSettings leagueSettings = TryGetLeagueSettings(leagueId);

      return GetLeagueUsers(leagueId, leagueSettings.playersAmount, leaguePlayerRating).OrderByDescending(a => a.rating).ThenBy(b => b.isBot).ToList();
    }

    /// <summary>
    /// passedSeconds arrives as the whole gap since the last update. The part that falls into the
    /// new cycle is subtracted, so only the finished league's share is simulated. E.g. last update
    /// 2 hours before the cycle ended and now 3 hours into the next cycle: 5 h minus 3 h leaves 2
    /// h. On a forced finish the result can be zero or negative, and then no bot's rating changes.
    /// </summary>
    ZProfileEventLeagueUpdated HandleEndedLeague(List<ZLeagueUserSettings> userSettings, bool isForceFinish, double passedSeconds)
    {
      ZProfileEventLeagueUpdated leagueProfileEvent = new ZProfileEventLeagueUpdated();
      ZRewardBaseSettings[] rewards = null;
      int position = 0;
      int currentLeagueId = profileLeague.leagueIdCurrent;
      int leagueChanges = 0;
      double secSinceStart = GetSecsFromLaunchDate();
      double secWithoutCurrentLeague = GetFinishedLeagueSeconds();
      passedSeconds -= (secSinceStart - secWithoutCurrentLeague);
      List<ZLeagueUserSettings> leagueUserSettings = CalculateLeagueProgress(passedSeconds, currentLeagueId, userSettings);
      CalculateLeagueResults(leagueUserSettings, currentLeagueId, out position, out rewards, out leagueChanges);

      leagueProfileEvent.leagueUserSettingsFinished = leagueUserSettings;
      // The finished orb count is the player's rating in the final standings.
      leagueProfileEvent.finishedLeagueOrbsCount = leagueUserSettings.Find((a) => { return !a.isBot; }).rating;
      leagueProfileEvent.finishedLeagueRewards = rewards;
      leagueProfileEvent.finishedLeaguePosition = position;
      leagueProfileEvent.leagueChanges = leagueChanges;

      // Promotion and demotion add leagueChanges to the id, so neighbouring leagues are expected
      // to have consecutive ids.
      profileLeague.leagueIdPrevious = profileLeague.leagueIdCurrent;
      profileLeague.leagueIdCurrent = profileLeague.leagueIdCurrent + leagueChanges;
      leagueProfileEvent.isResultsAvailable = true;

      // Dropping the old league's rank makes ProcessRankUpdate record the first position in the
      // new league without a change event.
      string idPrevious = profileLeague.leagueIdPrevious.ToString();
      if(leagueChanges != 0)
      {
        if(profileLeague.leagueRank.ContainsKey(idPrevious))
        {
          profileLeague.leagueRank.Remove(idPrevious);
        }
      }

      return leagueProfileEvent;
    }

    /// <summary>
    /// Linear scan of the configured leagues. If several share the id the last one wins, and if
    /// none matches the result is null.
    /// </summary>
    ZLeagueSettings TryGetLeagueSettings(int leagueId)
    {
      ZLeagueSettings result = null;
      ZLeagueSettings[] setting = GetLeaguesSettings();

      for(int i = 0; i < setting.Length; i++)
      {
        if(setting[i].id == leagueId)
        {
          result = setting[i];
        }
      }
      return result;
    }

    ZLeagueSettings[] GetLeaguesSettings()
    {
      var leagueSettings = ZSettingsManager.instance.GetSettings<ZLeaguesHolderSettings>();

      return leagueSettings.leagueSettingsList.ToArray();
    }

    /// <summary>
    /// All values are in seconds. With no previous update, a forced finish, or a last update before
    /// the current cycle began, the result is the time since the cycle began; otherwise it is the
    /// time since the last update. E.g. with 7-day cycles and now at day 10, a last update on day 2
    /// gives 3 days and one on day 9 gives 1 day.
    /// </summary>
    double GetPassedSeconds(bool isForceFinish)
    {
      double passedSeconds = 0;

      double secondsFromStart = GetSecsFromLaunchDate();
      double secondsFromMinLeagueStart = GetFinishedLeagueSeconds();
      DateTime minLeagueStartDate = leaguesStartDate.AddSeconds(secondsFromMinLeagueStart);
      DateTime lastUpdatedTime = profileLeague.lastUpdatedTime;

      if(lastUpdatedTime == DateTime.MinValue || isForceFinish)
      {
        passedSeconds = secondsFromStart - secondsFromMinLeagueStart;
      }
      else
      {
        if(lastUpdatedTime < minLeagueStartDate)
        {
          passedSeconds = secondsFromStart - secondsFromMinLeagueStart;
        }
        else
        {
          TimeSpan timeSpanFromMinLeagueStart = lastUpdatedTime.Subtract(leaguesStartDate);
          passedSeconds = secondsFromStart - timeSpanFromMinLeagueStart.TotalSeconds;
        }
      }

      return passedSeconds;
    }

    /// <summary>
    /// Works from lastUpdatedTime rather than the clock: the end of the cycle containing that time
    /// minus the time elapsed. E.g. with a 7-day duration and a last update at day 10, the cycle
    /// ends at day 14, so 4 days remain.
    /// </summary>
    TimeSpan GetEndingDuration()
    {
      TimeSpan secondsFromMinLeagueStart = profileLeague.lastUpdatedTime.Subtract(leaguesStartDate);
      TimeSpan timeSpanLeagueEndTime = TimeSpan.FromSeconds((Math.Truncate(secondsFromMinLeagueStart.TotalSeconds / leagueDuration.TotalSeconds) * leagueDuration.TotalSeconds + leagueDuration.TotalSeconds));

      return timeSpanLeagueEndTime.Subtract(secondsFromMinLeagueStart);
    }

    /// <summary>
    /// Start of the current cycle in seconds from the start date: the whole durations elapsed times
    /// the duration. E.g. 10 days elapsed with 7-day leagues gives 7 days. Math.Truncate rounds
    /// toward zero, so a time before the start date gives 0.
    /// </summary>
    double GetFinishedLeagueSeconds()
    {
      return Math.Truncate(GetSecsFromLaunchDate() / leagueDuration.TotalSeconds) * leagueDuration.TotalSeconds;
    }

    /// <summary>
    /// Returns the first entry that matches both the league and the behaviour, or null if none
    /// does.
    /// </summary>
    ZLeagueBotSettings GetBotSettings(int leagueId, ZLeagueBotSettings.BehaviourType type)
    {
      var leagueBotSettings = ZSettingsManager.instance.GetSettings<ZLeaguesBotHolderSettings>();

      return leagueBotSettings.leagueBotSettingsList.Find(a => (a.behaviourType == type) && (a.leagueId == leagueId));
    }

    /// <summary>
    /// A saved roster is reused with the player's rating and level refreshed. Otherwise count - 1
    /// bots are generated and the player is appended, giving count entries; the new player entry is
    /// only used in that case.
    /// </summary>
    List<ZLeagueUserSettings> GetLeagueUsers(int leagueId, int count, int playerRating)
    {
      List<ZLeagueUserSettings> userSettingsList = null;

      ZLeagueUserSettings player = new ZLeagueUserSettings();

      player.isBot = false;
      player.isOnline = true;
      player.name = _playerName;
      player.rating = playerRating;
      player.level = _dataProvider.data.progress.level;

      if(profileLeague.leaguesUserSettings.ContainsKey(leagueId.ToString()))
      {
        userSettingsList = PopSavedUserSettings(leagueId);
        userSettingsList.Find(x => !x.isBot).rating = playerRating;
        userSettingsList.Find(x => !x.isBot).level = _dataProvider.data.progress.level;
      }
      else
      {
        userSettingsList = GetInitialUserSetting(count - 1, leagueId);
        userSettingsList.Add(player);
      }

      return userSettingsList;
    }

    /// <summary>
    /// Refreshes every entry's online flag by name, the player's included, then removes the roster
    /// from the profile, so the caller holds the only copy until it is stored again.
    /// </summary>
    List<ZLeagueUserSettings> PopSavedUserSettings(int leagueId)
    {
      List<ZLeagueUserSettings> userSettingsList;

      userSettingsList = profileLeague.leaguesUserSettings[leagueId.ToString()];
      foreach(ZLeagueUserSettings userSetting in userSettingsList)
      {
        userSetting.isOnline = GetBotStatus(userSetting.name);
      }

      profileLeague.leaguesUserSettings.Remove(leagueId.ToString());
      return userSettingsList;
    }

    /// <summary>
    /// Bots start at rating zero. UnityEngine.Random.Range with int arguments excludes its upper
    /// bound, so the + 1 makes botLevelMax reachable.
    /// </summary>
    List<ZLeagueUserSettings> GetInitialUserSetting(int count, int leagueId)
    {
      Stack<string> uniqueNames = GetUniqeNames(count);
      List<ZLeagueUserSettings> userSettingsList = new List<ZLeagueUserSettings>();
      ZLeagueSettings leagueSettings = TryGetLeagueSettings(leagueId);

      for(int i = 0; i < count; i++)
      {
        string name = uniqueNames.Pop();
        ZLeagueUserSettings userSettings = new ZLeagueUserSettings();

        userSettings.isBot = true;
        userSettings.isOnline = GetBotStatus(name);
        userSettings.name = name;
        userSettings.rating = 0;
        userSettings.level = UnityEngine.Random.Range(leagueSettings.botLevelMin, leagueSettings.botLevelMax + 1);

        userSettingsList.Add(userSettings);
      }

      return userSettingsList;
    }

    /// <summary>
    /// Online flags are cached per name. The whole cache is cleared once _botStatusUpdateFrequency
    /// seconds have passed since the saved timestamp, or since the start date if none is saved. The
    /// call that clears the cache also stamps the time, so every other bot rerolls on its next
    /// lookup. A null or empty name is always offline.
    /// </summary>
    bool GetBotStatus(string botName)
    {
      bool result = false;

      if(!string.IsNullOrEmpty(botName))
      {
        DateTime lastUpdateTime = profileLeague.botLastStatusUpdate;
        if(lastUpdateTime == DateTime.MinValue)
        {
          lastUpdateTime = leaguesStartDate;
        }

        TimeSpan diff = GetNowDateTime().Subtract(lastUpdateTime);
        if(diff.TotalSeconds >= _botStatusUpdateFrequency)
        {
          _botStatusDict.Clear();
          profileLeague.botLastStatusUpdate = GetNowDateTime();

          result = UnityEngine.Random.value > _onlineChance;
          _botStatusDict.Add(botName, result);
        }
        else if(_botStatusDict.ContainsKey(botName))
        {
          result = _botStatusDict[botName];
        }
        else
        {
          result = UnityEngine.Random.value > _onlineChance;
          _botStatusDict.Add(botName, result);
        }
      }

      return result;
    }

    /// <summary>
    /// Collects count distinct nicknames. On a collision, two numbers made from ZMath.Random0_1
    /// scaled by 100 are appended; e.g. 7 and 42 add 742 to the name. If that name also collides,
    /// it is dropped and a new nickname is drawn. A count of zero or less returns an empty stack.
    /// </summary>
    Stack<string> GetUniqeNames(int count)
    {
      int countLeft = count;

      Stack<string> namesList = new Stack<string>();

      while(countLeft > 0)
      {
        string name = ZNameRandomGenerator.GetNickname();

        if(namesList.Contains(name))
        {
          int randomA = (int)(ZMath.Random0_1() * 100);
          int randomB = (int)(ZMath.Random0_1() * 100);

          name = name + randomA + randomB;
          if(!namesList.Contains(name))
          {
            namesList.Push(name);
            countLeft--;
          }
        }
        else
        {
          namesList.Push(name);
          countLeft--;
        }
      }

      return namesList;
    }

    /// <summary>
    /// One simulated bot action: a duration in minutes drawn from actionTimeRange, and a rating
    /// change from ZMath.RandomValue choosing stable, increase or decrease by their chance rates.
    /// Stable gives a delta of 0; the other two draw a size from their own range. Each ChangeType
    /// is a distinct instance, so the three keys never collide.
    /// </summary>
    BotResult CalculateBotResult(ZLeagueBotSettings botSettings)
    {
      BotResult result = new BotResult();

      int ratingDelta = 0;
      double timeSpent;
      TimeSpan timeSpan = TimeSpan.FromMinutes(ZRandomUtility.Range(botSettings.actionTimeRange.min, botSettings.actionTimeRange.max + 1));
      timeSpent = timeSpan.TotalSeconds;

      ChangeType stable = new ChangeType(0);
      ChangeType inc = new ChangeType(1);
      ChangeType decr = new ChangeType(-1);

      int change = ZMath.RandomValue(new Dictionary<ChangeType, float> { { stable, botSettings.chanceRateStable }, { inc, botSettings.chanceRateIncrease }, { decr, botSettings.chanceRateDecrease } }).value;

      switch(change)
      {
        case -1:
          ratingDelta = -1 * ZRandomUtility.Range(botSettings.rangeRatingDecrement.min, botSettings.rangeRatingDecrement.max + 1);
          break;
        case 1:
          ratingDelta = ZRandomUtility.Range(botSettings.rangeRatingIncrement.min, botSettings.rangeRatingIncrement.max + 1);
          break;
      }

      result.ratingDelta = ratingDelta;
      result.timeSpent = timeSpent;

      return result;
    }

    /// <summary>
    /// Only an unlocked league can end. The end time is kept in the profile as seconds from the
    /// start date, and 0 means unset: it is fixed at the end of the current cycle on the first
    /// check and cleared whenever the league ends. E.g. with 7-day leagues at day 10 it is set to
    /// day 14, and a check at day 15 ends the league; forceFinish ends it regardless of time.
    /// </summary>
    bool CheckEndLeague(bool isForceFinish)
    {
      bool isEnded = false;
      if(!profileLeague.isLocked)
      {
        double maxLeagueTimeInSeconds = GetFinishedLeagueSeconds() + leagueDuration.TotalSeconds;
        if(profileLeague.currentLeagueEndTime == 0)
        {
          profileLeague.currentLeagueEndTime = maxLeagueTimeInSeconds;
        }

        double launchEndsTimeDiff = GetSecsFromLaunchDate();

        if(profileLeague.currentLeagueEndTime < launchEndsTimeDiff)
        {
          isEnded = true;
        }

        if(isForceFinish)
        {
          isEnded = isForceFinish;
        }

        if(isEnded)
        {
          profileLeague.currentLeagueEndTime = 0;
        }
      }

      return isEnded;
    }

    double GetSecsFromLaunchDate()
    {
      return GetNowDateTime().Subtract(leaguesStartDate).TotalSeconds;
    }

    DateTime GetNowDateTime()
    {
      return ZTimeManager.instance.nowUtc;
    }

    /// <summary>
    /// Position is 1-based. Promotion needs isPromoteAvailable and a position no greater than
    /// playersToPromote, and adds the league to wonLeaguesList. Demotion needs isDemoteAvailable
    /// and a position in the demotion zone, removes the league from the list, and overrides a
    /// promotion when both apply. When promotion is unavailable but the position is in the
    /// promotion zone, the result ends up 0 even if demotion applied.
    /// </summary>
    void CalculateLeagueResults(List<ZLeagueUserSettings> listUserSettings, int leagueId, out int position, out ZRewardBaseSettings[] rewards, out int leagueChanges)
    {
      rewards = null;
      position = 0;
      leagueChanges = 0;

      ZLeagueSettings leagueSettings = TryGetLeagueSettings(leagueId);
      ZLeagueUserSettings player = listUserSettings.Find(a => !a.isBot);

      position = listUserSettings.IndexOf(player) + 1;
      bool isPromoting = position <= leagueSettings.playersToPromote;
      if(leagueSettings.isPromoteAvailable && isPromoting)
      {
        _dataProvider.data.league.wonLeaguesList.Add(leagueId);
        leagueChanges = 1;
      }

      // E.g. 20 players and playersToDemote 5 gives 15, so positions 16 to 20 demote.
      int actualDemoteValue = leagueSettings.playersAmount - leagueSettings.playersToDemote;
      bool isDemoting = position > actualDemoteValue;
      if(leagueSettings.isDemoteAvailable && isDemoting)
      {
        _dataProvider.data.league.wonLeaguesList.Remove(leagueId);
        leagueChanges = -1;
      }

      if(!isDemoting && !isPromoting)
      {
        leagueChanges = 0;
      }

      if(!leagueSettings.isPromoteAvailable && isPromoting)
      {
        leagueChanges = 0;
      }

      // The top rewards go to positions up to groupTop and the low rewards to the last groupTop
      // positions; low is checked second, so it wins when the groups overlap. E.g. with 20 players
      // and groupTop 3, positions 1-3 are top, 18-20 low and 4-17 mid.
      if(position <= leagueSettings.groupTop)
      {
        rewards = leagueSettings.rewardsTop;
      }

      int bottomGroupFirst = leagueSettings.playersAmount - leagueSettings.groupTop + 1;
      if(position >= bottomGroupFirst)
      {
        rewards = leagueSettings.rewardsLow;
      }

      if(rewards == null)
      {
        rewards = leagueSettings.rewardsMid;
      }
    }

    /// <summary>
    /// Simulates the bots for duration seconds. Each name gets its own time budget; a null name,
    /// such as the player's, maps to "Player", and duplicate names share one budget. The player's
    /// rating is never changed here.
    /// </summary>
    List<ZLeagueUserSettings> CalculateLeagueProgress(double duration, int leagueId, List<ZLeagueUserSettings> leagueUserSettings)
    {
      ZLeagueSettings leagueSettings = TryGetLeagueSettings(leagueId);

      Dictionary<string, double> userTimeLeft = new Dictionary<string, double>();

      for(int i = 0; i < leagueUserSettings.Count; i++)
      {
        string name = leagueUserSettings[i].name;
        if(name == null)
        {
          name = "Player";
        }
        if(!userTimeLeft.ContainsKey(name))
        {
          userTimeLeft.Add(name, duration);
        }
      }

      // botCount drops on every action that overruns a budget, including repeated overruns by bots
      // already out of time. The loop therefore ends after playersAmount - 1 overruns in total,
      // and a pass keeps a bot's rating change only when the action fits.
      int botCount = leagueSettings.playersAmount - 1;
      while(botCount > 0)
      {
        // The roster is re-sorted each pass, so the player's and each bot's 0-based indices, which
        // SelectBotSettings uses, reflect ratings from the previous pass.
        leagueUserSettings = leagueUserSettings.OrderByDescending(a => a.rating).ThenBy(b => !b.isBot).ToList();
        ZLeagueUserSettings player = leagueUserSettings.Find(a => !a.isBot);
        int playerIndex = leagueUserSettings.IndexOf(player);

        for(int i = 0; i < leagueUserSettings.Count; i++)
        {
          if(leagueUserSettings[i].isBot)
          {
            int botIndex = leagueUserSettings.IndexOf(leagueUserSettings[i]);
            ZLeagueBotSettings botSettings = SelectBotSettings(playerIndex, botIndex, leagueSettings);

            BotResult result = CalculateBotResult(botSettings);
            string name = leagueUserSettings[i].name;

            double timeLeft = userTimeLeft[name];
            timeLeft -= result.timeSpent;

            if(timeLeft <= 0)
            {
              botCount--;
            }
            else
            {
              leagueUserSettings[i].rating += result.ratingDelta;
            }

            userTimeLeft[name] = timeLeft;
          }
        }
      }

      // On equal ratings bots rank ahead of the player in the final order; positions are stored
      // 1-based.
      leagueUserSettings = leagueUserSettings.OrderByDescending(a => a.rating).ThenByDescending(b => b.isBot).ToList();

      for(int i = 0; i < leagueUserSettings.Count; i++)
      {
        leagueUserSettings[i].position = i + 1;
      }

      return leagueUserSettings;
    }

    /// <summary>
    /// posPlayer and posBot are 0-based roster indices. Aggressive settings apply only while the
    /// player's index is below posTriggerAgr and the bot is within botAgrRange places of the
    /// player. E.g. with trigger 3, range 2 and the player at index 1, bots at indices 0, 2 and 3
    /// turn aggressive. The lookup needs leagueSettings.id to be one of the enum values used to
    /// build botSettings.
    /// </summary>
    ZLeagueBotSettings SelectBotSettings(int posPlayer, int posBot, ZLeagueSettings leagueSettings)
    {
      ZLeagueBotSettings result = botSettings[leagueSettings.id][0];

      if(posPlayer < leagueSettings.posTriggerAgr)
      {
        int upRange = posPlayer + leagueSettings.botAgrRange;
        int botRange = posPlayer - leagueSettings.botAgrRange;

        if(posBot <= upRange && posBot >= botRange)
        {
          result = botSettings[leagueSettings.id][1];
        }
      }

      return result;
    }
    #endregion

    #endregion

    #region Auxiliary

    /// <summary>
    /// Outcome of one simulated bot action: the rating change and the time it used, in seconds.
    /// </summary>
    private struct BotResult
    {
      public int ratingDelta;
      public double timeSpent;
    }

    #endregion
    /// <summary>
    /// Seconds between cache clears of the bot online flags, compared with the profile's
    /// botLastStatusUpdate.
    /// </summary>
    private double _botStatusUpdateFrequency = 1800;
    /// <summary>
    /// A bot is online when UnityEngine.Random.value exceeds this, so with this value about three
    /// rolls in ten come out online.
    /// </summary>
    private float _onlineChance = 0.7f;

    private TimeSpan _leagueDuration = TimeSpan.Zero;

    /// <summary>
    /// Fixed start date for all league cycles; every seconds-from-start value in this class counts
    /// from it.
    /// </summary>
    private static readonly ZDateTimePicker _leaguesStartDate = new ZDateTimePicker()
    {
      _day = 1,
      _month = 10,
      _year = 2017,
    };
    private Dictionary<int, ZLeagueBotSettings[]> _botSettings;
    private string _playerName;
    private string _tagLeague = "leagues";
    /// <summary>
    /// In-memory cache of bot online flags by name. It is not saved with the profile, so each new
    /// instance rolls every name again on its first lookup.
    /// </summary>
    private Dictionary<string, bool> _botStatusDict = new Dictionary<string, bool>();

    /// <summary>
    /// Wraps a change direction so it can serve as a key in the weighted draw; the values built
    /// here are -1, 0 and 1.
    /// </summary>
    private class ChangeType
    {
      public int value;

      public ChangeType(int value)
      {
        this.value = value;
      }
    }
  }
}
