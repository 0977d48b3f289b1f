/*
 * Holds the consumables part of a player profile: gold and gem counts, key state, and counts per
 * power-up type and per chip key.
 */
namespace FenriNo.AppLogic.Consumables.Common.Profile
{
	using System;
	using System.Collections.Generic;
	using FenriNo.Common.Settings.Gameplay.PowerUp;

	[Serializable]
	public class ZProfileDataConsumables
	{
		public int gold;
		public int gems;
		public ZProfileDataKeys keys;
		public Dictionary<ZGpPowerUpType, int> powerUps;
		public Dictionary<string, int> chips;

		/// <summary>
		/// Creates the key record and empty dictionaries, so a new profile starts at zero with no
		/// null members.
		/// </summary>
		public ZProfileDataConsumables()
		{
			keys = new ZProfileDataKeys();
			powerUps = new Dictionary<ZGpPowerUpType, int>();
			chips = new Dictionary<string, int>();
		}
	}

	[Serializable]
	public class ZProfileDataKeys
	{
		public int value;
		public int maxValue;
		/// <summary>
		/// Holds the default DateTime until it is set.
		/// </summary>
		public DateTime keyUsedLastTime;
	}
}
