using System;
using System.Collections.Generic;

namespace FenriNo.Common.Settings.Gameplay
{
	/// <summary>
	/// Every grade of every gradable room object and of the hero.
	/// </summary>
	[Serializable]
	public class ZGradeRoomObjectTableSettings
	{
		public List<ZGradeRoomObjectSettings> items;

		public ZGradeRoomObjectTableSettings()
		{
			items = new List<ZGradeRoomObjectSettings>();
		}
	}
}
