/*
 * Serializable unlocking rules for one chest type: its duration, gem cost and ad-based time
 * reductions.
 */
using System;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
	[System.Serializable]
	public class ZChestUnlockingSettings
	{
		public string chestType;
		public TimeSpan duration;
		public int gems;
		public TimeSpan adsReduceTime;
		public int adsLimit;
	}
}
