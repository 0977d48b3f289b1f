/*
 * Serializable map from chest type to that type's unlocking settings; the parser adds one entry
 * per configured chest.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
	[System.Serializable]
	public class ZChestUnlockingHolderSettings
	{
		public Dictionary<string, ZChestUnlockingSettings> chestSettingsDict;



		public ZChestUnlockingHolderSettings()
		{
			this.chestSettingsDict = new Dictionary<string, ZChestUnlockingSettings>();
		}
	}
}
