using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Pvp.Common.Settings
{
	/// <summary>
	/// Which difficulty table and defence map rarity a range of rooms uses.
	/// </summary>
	[Serializable]
	public class ZPvpRoomsTableSettings
	{
		public List<ZPvpRoomsTableItemSettings> items;

		public ZPvpRoomsTableSettings()
		{
			items = new List<ZPvpRoomsTableItemSettings>();
		}
	}
}
