/*
 * One mission row as parsed from settings; its collections start empty. maxConcurrentMissions caps
 * how many missions may be active alongside it when the next mission is chosen.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Reward.Common.Settings;


namespace FenriNo.AppLogic.Mission.Common.Settings
{
	[Serializable]
	public class ZMissionSettings
	{
		public string id;
		public int maxConcurrentMissions;
		public List<ZRewardBaseSettings> rewards;
		public string description;
		public string mechanicsId;
		public Dictionary<string, object> mechanicsParams;


		public ZMissionSettings()
		{
			rewards = new List<ZRewardBaseSettings>();
			mechanicsParams = new Dictionary<string, object>();
		}
	}
}
