/*
 * Serializable bot behaviour settings for one league: behaviour type, the action timing range, the
 * chances of a bot's rating rising, falling or holding, and the ranges of rating steps.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.League.Common.Settings
{
	[Serializable]
	public class ZLeagueBotSettings
	{
		[Serializable]
		public enum BehaviourType
		{
			Unknown = 0,
			Normal = 1,
			Agressive = 2
		}
		
		public int leagueId;
		public ZLeagueBotSettings.BehaviourType behaviourType;

		public ZRange<int> actionTimeRange;

		public float chanceRateIncrease;
		public float chanceRateDecrease;
		public float chanceRateStable;

		public ZRange<int> rangeRatingIncrement;
		public ZRange<int> rangeRatingDecrement;
	}
}
