/*
 * Serializable profile event carrying two reward arrays, a chest type, rank, league change count,
 * orb number, top and bottom bot ratings, league type and the finished list of league users.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.League.Common.Profile {

[Serializable]
public class ZProfileEventLeagueRewardsConsumed : ZProfileEvent {

    #region Variables

    /// <summary>
    /// Neither array nor the user list is allocated here, so on a new instance they are null.
    /// </summary>
    public ZRewardBaseSettings[] rewards;

    public ZRewardBaseSettings[] rewardsFromChest;
    
    public string chestType;

    public int rank;

    public int leagueChanges;

    public int orbNumber;

    public int topBotRating;

    public int bottomBotRating;
    
    public ZLeagueSettings.Type leagueType;

    public List<ZLeagueUserSettings> leagueUserSettingsFinished;

    #endregion

}

}
