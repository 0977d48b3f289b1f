/*
 * Serializable general chest settings: a slot count that defaults to 3, a big-chest rate, the
 * stars needed for a new chest and the list of chest types.
 */
using System.Collections.Generic;

namespace FenriNo.AppLogic.Chest.Common.Settings
{
	[System.Serializable]
	public class ZChestGeneralSettings
	{
		public int slotsCount = 3;
		public int bigChestRate;
		public int starsToNewChest;
		public List<string> types;

		public ZChestGeneralSettings()
		{
			this.types = new List<string>();
		}
	}
}
