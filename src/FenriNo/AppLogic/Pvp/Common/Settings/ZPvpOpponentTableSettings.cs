using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Pvp.Common.Settings
{
	/// <summary>
	/// The power range of an opponent per level.
	/// </summary>
	[Serializable]
	public class ZPvpOpponentTableSettings
	{
		public List<ZPvpOpponentSettings> items;

		public ZPvpOpponentTableSettings()
		{
			items = new List<ZPvpOpponentSettings>();
		}
	}
}
