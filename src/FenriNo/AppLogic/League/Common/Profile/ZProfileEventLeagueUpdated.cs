/*
 * Serializable profile event carrying a league snapshot: the rewards, position and standings of
 * the league just finished, the current and previous league settings, the time left, the current
 * standings, which begin and end dialogs were shown, and a lock flag.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.League.Common.Profile
{
	[Serializable]
	public class ZProfileEventLeagueUpdated : ZProfileEvent
	{
		public bool isResultsAvailable;
		public ZRewardBaseSettings[] finishedLeagueRewards;
		public int finishedLeaguePosition;
		public int finishedLeagueOrbsCount;
		public ZLeagueSettings currentLeagueSettings;
		public ZLeagueSettings previousLeagueSettings;
		public int leagueChanges;
		public TimeSpan timeLeft;
		public List<ZLeagueUserSettings> leagueUserSettingsFinished;
		public List<ZLeagueUserSettings> leagueUserSettings;
		public Dictionary<string, bool> showedDialogsBegin;
		public Dictionary<string, bool> showedDialogsEnd;
		public bool isLocked;
	}
}
