using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Pvp.Common.Settings
{
	/// <summary>
	/// How a bot opponent attacks the objects of the rooms in each range of rooms.
	/// </summary>
	[Serializable]
	public class ZPvpOpponentRoomsTableSettings
	{
		public List<ZPvpOpponentRoomsTableItemSettings> items;

		public ZPvpOpponentRoomsTableSettings()
		{
			items = new List<ZPvpOpponentRoomsTableItemSettings>();
		}
	}
}
