/*
 * Serializable per-level row giving the ranges that the bot's health grade and base orb
 * probability grade are drawn from.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Bot.Opponent.Common.Settings
{
	[Serializable]
	public class ZBotOpponentLevelSettings
	{
		public int value;
        public ZRange<int> healthGradeRange;
        public ZRange<int> baseOrbProbabilityGradeRange;
	}
}
