/*
 * Profile events for league play: a position change, rewards consumed for a finished league, a
 * league start with its orb count, and a full league status update. Each class overrides
 * DoCloneMembers. The override copies that class's own fields onto the target only when the target
 * is the same class, and leaves any other target unchanged. Arrays, lists and dictionaries are
 * rebuilt rather than shared: reward and user entries are cloned one by one, and null elements
 * stay null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.League.Common.Profile {
	/// <summary>
	/// Carries a rank move as a previous and a new position; both are plain ints, copied directly.
	/// </summary>
	[Serializable]
	public class ZProfileEventLeaguePositionChanged: ZProfileEvent {
		public int previousPosition;
		public int newPosition;

		protected override void DoCloneMembers(ZProfileEvent toObject) {
			ZProfileEventLeaguePositionChanged thisTyped = toObject as ZProfileEventLeaguePositionChanged;
			if(thisTyped != null) {
				thisTyped.previousPosition = this.previousPosition;
				thisTyped.newPosition = this.newPosition;
			}
		}
	}

	/// <summary>
	/// Holds the rewards for a finished league together with the rank, orb number, top and bottom
	/// bot ratings, league type and the final user table.
	/// </summary>
	[Serializable]
	public class ZProfileEventLeagueRewardsConsumed: ZProfileEvent {
		public ZRewardBaseSettings[] rewards;
		public int rank;
		public int leagueChanges;
    	public int orbNumber;
		public int topBotRating;
		public int bottomBotRating;
		public ZLeagueSettings.Type leagueType;
		public List<ZLeagueUserSettings> leagueUserSettingsFinished;

		protected override void DoCloneMembers(ZProfileEvent toObject) {
			ZProfileEventLeagueRewardsConsumed thisTyped = toObject as ZProfileEventLeagueRewardsConsumed;
			if(thisTyped != null) {
				thisTyped.rank = this.rank;
				thisTyped.leagueChanges = this.leagueChanges;
				thisTyped.orbNumber = this.orbNumber;
				thisTyped.topBotRating = this.topBotRating;
				thisTyped.bottomBotRating = this.bottomBotRating;
				thisTyped.leagueType = this.leagueType;
				// The target array is sized to match the source and then filled by the loop below;
				// a null source array gives a null target.
				thisTyped.rewards = this.rewards != null ? new ZRewardBaseSettings[this.rewards.Length] : null;
				thisTyped.leagueUserSettingsFinished = this.leagueUserSettingsFinished != null ? new List<ZLeagueUserSettings>() : null;

				if(this.rewards != null) {
					for(int i = 0; i < this.rewards.Length; i++) {
						ZRewardBaseSettings settings = this.rewards[i];
						// Each reward is cloned, so changing the copy leaves this event's rewards
						// as they are; the as cast yields null if Clone returns some other type.
						thisTyped.rewards[i] = settings != null ? settings.Clone() as ZRewardBaseSettings : null;
					}
				}
				if(this.leagueUserSettingsFinished != null) {
					for(int i = 0; i < this.leagueUserSettingsFinished.Count; i++) {
						// Elements are cloned in order, so each index in the copy matches the same
						// index in the source list.
						thisTyped.leagueUserSettingsFinished.Add(this.leagueUserSettingsFinished[i] != null ? this.leagueUserSettingsFinished[i].Clone() as ZLeagueUserSettings : null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Carries only the initial orb count for a started league.
	/// </summary>
	[Serializable]
	public class ZProfileEventLeagueStarted : ZProfileEvent {
		public int initialOrbsCount;

		protected override void DoCloneMembers(ZProfileEvent toObject) {
			ZProfileEventLeagueStarted thisTyped = toObject as ZProfileEventLeagueStarted;
			if(thisTyped != null) {
				thisTyped.initialOrbsCount = this.initialOrbsCount;
			}
		}
	}

	/// <summary>
	/// Snapshot of league status: current and previous settings, time left, the finished league's
	/// rewards, position and orbs, both user tables, the shown-dialog flags and the lock flag.
	/// </summary>
	[Serializable]
	public class ZProfileEventLeagueUpdated : ZProfileEvent {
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

		protected override void DoCloneMembers(ZProfileEvent toObject) {
			ZProfileEventLeagueUpdated thisTyped = toObject as ZProfileEventLeagueUpdated;
			if(thisTyped != null) {
				thisTyped.isResultsAvailable = this.isResultsAvailable;
				thisTyped.finishedLeaguePosition = this.finishedLeaguePosition;
				thisTyped.finishedLeagueOrbsCount = this.finishedLeagueOrbsCount;
				thisTyped.leagueChanges = this.leagueChanges;
				thisTyped.timeLeft = this.timeLeft;
				thisTyped.isLocked = this.isLocked;
				// Each reference field is first set to an empty collection of matching kind or
				// size, or to null when the source is null; the loops below then fill them.
				thisTyped.finishedLeagueRewards = this.finishedLeagueRewards != null ? new ZRewardBaseSettings[this.finishedLeagueRewards.Length] : null;
				// Settings are deep-cloned through ZLeagueSettings.Clone, which also copies the
				// reward arrays and the skin list.
				thisTyped.currentLeagueSettings = this.currentLeagueSettings != null ? this.currentLeagueSettings.Clone() as ZLeagueSettings : null;
				thisTyped.previousLeagueSettings = this.previousLeagueSettings != null ? this.previousLeagueSettings.Clone() as ZLeagueSettings : null;
				thisTyped.leagueUserSettingsFinished = this.leagueUserSettingsFinished != null ? new List<ZLeagueUserSettings>() : null;
				thisTyped.leagueUserSettings = this.leagueUserSettings != null ? new List<ZLeagueUserSettings>() : null;
				thisTyped.showedDialogsBegin = this.showedDialogsBegin != null ? new Dictionary<string, bool>() : null;
				thisTyped.showedDialogsEnd = this.showedDialogsEnd != null ? new Dictionary<string, bool>() : null;

				if(this.finishedLeagueRewards != null) {
					for(int i = 0; i < this.finishedLeagueRewards.Length; i++) {
						ZRewardBaseSettings settings = this.finishedLeagueRewards[i];
						thisTyped.finishedLeagueRewards[i] = settings != null ? settings.Clone() as ZRewardBaseSettings : null;
					}
				}
				if(this.leagueUserSettingsFinished != null) {
					foreach(ZLeagueUserSettings settings in this.leagueUserSettingsFinished) {
						thisTyped.leagueUserSettingsFinished.Add(settings != null ? settings.Clone() as ZLeagueUserSettings : null);
					}
				}
				if(this.leagueUserSettings != null) {
					foreach(ZLeagueUserSettings settings in this.leagueUserSettings) {
						thisTyped.leagueUserSettings.Add(settings != null ? settings.Clone() as ZLeagueUserSettings : null);
					}
				}
				// Entries with a null or empty key are skipped, so the copied dictionary can hold
				// fewer entries than the source.
				if(this.showedDialogsBegin != null) {
					foreach(KeyValuePair<string, bool> pair in this.showedDialogsBegin) {
						if(!string.IsNullOrEmpty(pair.Key)) {
							thisTyped.showedDialogsBegin[string.Copy(pair.Key)] = pair.Value;
						}
					}
				}
				if(this.showedDialogsEnd != null) {
					foreach(KeyValuePair<string, bool> pair in this.showedDialogsEnd) {
						if(!string.IsNullOrEmpty(pair.Key)) {
							thisTyped.showedDialogsEnd[string.Copy(pair.Key)] = pair.Value;
						}
					}
				}
			}
		}
	}
}
