namespace FenriNo.AppLogic.Dungeon.Common.Settings
{
	using System;
	using System.Collections.Generic;


	#region class ZOrbsGeneratorTableSettings

	/// <summary>
	/// Orbs generator table settings.
	/// </summary>
	[Serializable]
	public class ZOrbsGeneratorTableSettings
	{
		/// <summary>
		/// Collection of grades settings.
		/// </summary>
		public Dictionary<int, ZOrbsGeneratorSettings> grades;


		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public ZOrbsGeneratorTableSettings()
		{
			// Created empty so the parser can assign grades straight away; a later row with the
			// same grade replaces the earlier one.
			grades = new Dictionary<int, ZOrbsGeneratorSettings>();
		}
	}

	#endregion
}
