namespace FenriNo.AppLogic.Dungeon.Common.Settings
{
	using System;
	using System.Collections.Generic;


	#region class ZGoldGeneratorTableSettings

	/// <summary>
	/// Dungeon: gold generator table settings.
	/// </summary>
	[Serializable]
	public class ZGoldGeneratorTableSettings
	{
		/// <summary>
		/// Collection of grades settings.
		/// </summary>
		public Dictionary<int, ZGoldGeneratorSettings> grades;


		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public ZGoldGeneratorTableSettings()
		{
			// Created empty so a table with no grades still exists; the parser fills it keyed by
			// grade, and a lookup of an absent grade throws.
			grades = new Dictionary<int, ZGoldGeneratorSettings>();
		}
	}

	#endregion
}
