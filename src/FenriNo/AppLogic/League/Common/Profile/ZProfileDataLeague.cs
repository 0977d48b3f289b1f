/*
 * Serializable per-profile league state: the current and previous league ids, lock flag, orb
 * count, timing values, won leagues, ranks, which begin and end dialogs were shown, and user lists
 * keyed by string. Clone builds a deep copy. Scalar fields are copied directly, each collection is
 * rebuilt entry by entry, and each user entry is cloned, so the copy shares no lists, dictionaries
 * or user objects with this instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using FenriNo.AppLogic.League.Common.Settings;

namespace FenriNo.AppLogic.League.Common.Profile {
	[Serializable]
	public class ZProfileDataLeague: ICloneable {
		public bool isLocked;
		public int initialOrbCount;
		public int leagueIdCurrent;
		/// <summary>
		/// Starts at -1 rather than 0, so by default it differs from leagueIdCurrent, which starts
		/// at 0.
		/// </summary>
		public int leagueIdPrevious = -1;
		public DateTime lastUpdatedTime = DateTime.MinValue;
		public double currentLeagueEndTime;
		public List<int> wonLeaguesList = new List<int>();
		public Dictionary<string, int> leagueRank = new Dictionary<string, int>();
		public Dictionary<string, bool> showedDialogsBegin = new Dictionary<string, bool>();
		public Dictionary<string, bool> showedDialogsEnd = new Dictionary<string, bool>();
		public Dictionary<string, List<ZLeagueUserSettings>> leaguesUserSettings = new Dictionary<string, List<ZLeagueUserSettings>>();
		public DateTime botLastStatusUpdate = DateTime.MinValue;
		public bool isFirstUpdate = true;

		public object Clone() {
			ZProfileDataLeague profileDataLeague = new ZProfileDataLeague {
				isLocked = this.isLocked,
				initialOrbCount = this.initialOrbCount,
				isFirstUpdate = this.isFirstUpdate,
				lastUpdatedTime = this.lastUpdatedTime,
				leagueIdCurrent = this.leagueIdCurrent,
				leagueIdPrevious = this.leagueIdPrevious,
    			botLastStatusUpdate = this.botLastStatusUpdate,
				currentLeagueEndTime = this.currentLeagueEndTime,
			};
			foreach(var item in this.wonLeaguesList) {
				profileDataLeague.wonLeaguesList.Add(item);
			}
			// Entries with a null or empty key are dropped from the copy, so it can hold fewer
			// entries than the source. The dialog and user-settings dictionaries below follow the
			// same rule.
			foreach(var pair in this.leagueRank) {
				if(!string.IsNullOrEmpty(pair.Key)) {
					profileDataLeague.leagueRank[string.Copy(pair.Key)] = pair.Value;
				}
			}
			foreach(var pair in this.showedDialogsBegin) {
				if(!string.IsNullOrEmpty(pair.Key)) {
					profileDataLeague.showedDialogsBegin[string.Copy(pair.Key)] = pair.Value;
				}
			}
			foreach(var pair in this.showedDialogsEnd) {
				if(!string.IsNullOrEmpty(pair.Key)) {
					profileDataLeague.showedDialogsEnd[string.Copy(pair.Key)] = pair.Value;
				}
			}
			foreach(var pair in this.leaguesUserSettings) {
				if(!string.IsNullOrEmpty(pair.Key)) {
					string key = string.Copy(pair.Key);
					// A null list stays null in the copy; otherwise a fresh list is filled with
					// clones in source order, and null elements stay null.
					profileDataLeague.leaguesUserSettings[key] = pair.Value != null ? new List<ZLeagueUserSettings>() : null;
					if(pair.Value != null) {
						foreach(ZLeagueUserSettings settings in pair.Value) {
							profileDataLeague.leaguesUserSettings[key].Add(settings != null ? settings.Clone() as ZLeagueUserSettings : null);
						}
					}
				}
			}
			return profileDataLeague;
		}
	}
}
