/*
 * Marks a league mission as won once the player has moved past a given league, with a fixed target
 * of 1. The league is read as an integer from the "league_name" parameter and cast to the league
 * type enum. Progress starts from the profile, not from the saved value.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic {

    public class ZMissionWinLeagueMechanics : ZMissionBaseMechanics, ZIEventHandler<ZProfileEventLeagueRewardsConsumed>
    {
        ZLeagueSettings.Type _leagueType;
        public override int target { get { return 1; } }

        public ZMissionWinLeagueMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher,
            Dictionary<string, object> parameters,
            int current)
            : base(
                getProfileFunc,
                appLogicEventDispatcher,
                gameplayEventDispatcher,
                parameters,
                current
            ) { 
            _leagueType = (ZLeagueSettings.Type)(parameters.ContainsKey("league_name") ? Convert.ToInt32(parameters["league_name"]) : 0);
            ZProfileData profileData = _getProfileFunc();
            // Being in a league with a higher id than the configured one counts as already won.
            // For example, with 2 configured, current league 3 gives 1 and current league 2 gives
            // 0.
            this.current = (profileData.league.leagueIdCurrent > (int)_leagueType) ? 1 : 0; 
        }

        protected override void DoAttach() {
            if (_appLogicEventDispatcher != null)
            {
                _appLogicEventDispatcher.RegisterHandler(this);
            }
        }

        protected override void DoDetach() {
            if (_appLogicEventDispatcher != null)
            {
                _appLogicEventDispatcher.UnRegisterHandler(this);
            }
        }

        public void Handle(ZProfileEventLeagueRewardsConsumed message) {
            // Only rewards for the configured league with at least one league change count. Each
            // such event adds 1, so current can go past the target.
            if (message.leagueType == _leagueType && message.leagueChanges > 0) {
                current++;
            }
        }

    }
}
