/*
 * Serializable settings for one league: its duration, three reward tiers, promotion and demotion
 * counts and flags, bot level and aggression values, and the entry level. The constructor gives
 * pveSkins an empty list, so a new instance is never left with a null list.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.League.Common.Settings
{
	[Serializable]
	public class ZLeagueSettings
	{
		[Serializable]
		public enum Type : int
		{
			/// <summary>
			/// Wooden is 0 and each later member is one higher, up to Dragons at 7; NextLeague
			/// works on these integer values.
			/// </summary>
			Wooden = 0,
			Bronze,
			Silver,
			Gold,
			Diamond,
			Dwarfs,
			Miners,
			Dragons
		}
		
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
		
		public ZLeagueSettings()
		{
			pveSkins = new List<int>();
		}
	}
}
