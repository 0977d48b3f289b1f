/*
 * Holds the general consumables settings: starting gold, gems, keys, power-ups and chips, the key
 * limit and restore duration, and several prices and amounts.
 */
namespace FenriNo.AppLogic.Consumables.Common.Settings
{
	using System;
	using System.Collections.Generic;
	using FenriNo.Common.Settings.Gameplay.PowerUp;

	[Serializable]
	public class ZConsumablesGeneralSettings
	{
		public int initialGoldValue;

		public int initialGemsValue;

		public int goldExchangeRate;

		public int initialKeys;
		
		public int maxKeys;
		
		public TimeSpan keyRestoreDuration;
		
		public int priceToRestoreKeys;

		public int keysByAd;

		public Dictionary<ZGpPowerUpType, int> initialPowerUps;

		public Dictionary<ZGpPowerUpType, int> powerUpsPrices;

		public Dictionary<string, int> initialChips;

		/// <summary>
		/// Creates the three dictionaries empty, so they exist even when no entries are set.
		/// </summary>
		public ZConsumablesGeneralSettings()
		{
			initialChips = new Dictionary<string, int>();
			initialPowerUps = new Dictionary<ZGpPowerUpType, int>();
			powerUpsPrices = new Dictionary<ZGpPowerUpType, int>();
		}
	}
}
