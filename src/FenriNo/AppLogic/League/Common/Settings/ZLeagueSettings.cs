/*
 * Serializable settings for one league: its id, duration, three reward arrays (top, mid, low),
 * player counts, promotion and demotion rules, group values, bot values, PvE skin ids and the
 * entry level. The nested Type enum lists the leagues in order, and id holds one of its values as
 * an int. Clone returns a deep copy that clones each reward and rebuilds the skin list, so the
 * copy shares no arrays, lists or reward objects with the source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.League.Common.Settings {
	[Serializable]
	public class ZLeagueSettings: ICloneable {
		/// <summary>
		/// Values count up by one from Wooden at 0, so Diamond is 4. NextLeague stops at 4, so it
		/// never steps into Dwarfs, Miners or Dragons.
		/// </summary>
		[Serializable]
		public enum Type {
			Wooden = 0,
			Bronze,
			Silver,
			Gold,
			Diamond,
            Dwarfs,
            Miners,
            Dragons,
		}

		/// <summary>
		/// Stored as the int value of a Type member, as produced by the convertor's
		/// ParseLeagueName.
		/// </summary>
		public int id;
		public TimeSpan duration;
        public ZRewardBaseSettings[] rewardsTop; 
        public ZRewardBaseSettings[] rewardsMid; 
        public ZRewardBaseSettings[] rewardsLow;
		public int playersAmount;
		public int playersToPromote;
		public int playersToDemote;
		public bool isPromoteAvailable;
		public bool isDemoteAvailable;
		public int groupTop;
		public int groupLow;
      	public int posTriggerAgr;
      	public int botAgrRange;
        public int botLevelMin;
        public int botLevelMax;
        public List<int> pveSkins;
        public int levelForEnter;

        /// <summary>
        /// The skin list starts empty so the convertor can add ids to it straight away.
        /// </summary>
        public ZLeagueSettings() {
            pveSkins = new List<int>();
        }
		/// <summary>
		/// The reward arrays are allocated at the source length in the initializer and filled
		/// element by element below; a null source array or list stays null.
		/// </summary>
		public object Clone() {
			ZLeagueSettings leagueSettings = new ZLeagueSettings {
				id = this.id,
				duration = this.duration,
                rewardsTop = this.rewardsTop != null ? new ZRewardBaseSettings[this.rewardsTop.Length] : null,
                rewardsMid = this.rewardsMid != null ? new ZRewardBaseSettings[this.rewardsMid.Length] : null,
                rewardsLow = this.rewardsLow != null ? new ZRewardBaseSettings[this.rewardsLow.Length] : null, 
                playersAmount = this.playersAmount,
				playersToPromote = this.playersToPromote,
				playersToDemote = this.playersToDemote,
				isPromoteAvailable = this.isPromoteAvailable,
				isDemoteAvailable = this.isDemoteAvailable,
				groupTop = this.groupTop,
				groupLow = this.groupLow,
                posTriggerAgr = this.posTriggerAgr,
                botAgrRange = this.botAgrRange,
                botLevelMin = this.botLevelMin,
                botLevelMax = this.botLevelMax,
                pveSkins = this.pveSkins != null ? new List<int>() : null,
                levelForEnter = this.levelForEnter,
			};
            // Each reward is cloned on its own, and null slots stay null.
            if (this.rewardsTop != null) {
                for (int i = 0; i < this.rewardsTop.Length; i++) {
                    ZRewardBaseSettings settings = this.rewardsTop[i];
                    leagueSettings.rewardsTop[i] = settings != null ? settings.Clone() as ZRewardBaseSettings : null;
                }
            }

            if (this.rewardsMid != null) {
                for (int i = 0; i < this.rewardsMid.Length; i++) {
                    ZRewardBaseSettings settings = this.rewardsMid[i];
                    leagueSettings.rewardsMid[i] = settings != null ? settings.Clone() as ZRewardBaseSettings : null;
                }
            }

            if (this.rewardsLow != null) {
                for (int i = 0; i < this.rewardsLow.Length; i++) {
                    ZRewardBaseSettings settings = this.rewardsLow[i];
                    leagueSettings.rewardsLow[i] = settings != null ? settings.Clone() as ZRewardBaseSettings : null;
                }
            }
            // Skin ids are ints, so adding them one by one gives a full, independent copy.
            if(this.pveSkins != null) {
                foreach(int pveSkinId in this.pveSkins) {
                    leagueSettings.pveSkins.Add(pveSkinId);
                }
            }
			return leagueSettings;
		}
	}
}
