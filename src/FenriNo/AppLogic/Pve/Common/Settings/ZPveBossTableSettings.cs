using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Pve.Common.Settings
{
	/// <summary>
	/// The bosses of the PvE map, found by their id.
	/// </summary>
	[Serializable]
	public class ZPveBossTableSettings
	{
		public List<ZPveBossSettings> items;

		public ZPveBossTableSettings()
		{
			items = new List<ZPveBossSettings>();
		}
	}
}
