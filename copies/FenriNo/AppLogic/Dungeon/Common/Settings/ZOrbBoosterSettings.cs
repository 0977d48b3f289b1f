namespace FenriNo.AppLogic.Dungeon.Common.Settings
{
	using System;
	using System.Collections.Generic;


	#region class ZOrbBoosterSettings

	/// <summary>
	/// Dungeon: orb booster settings.
	/// </summary>
	[Serializable]
	public class ZOrbBoosterSettings
	{
		/// <summary>
		/// Grades.
		/// </summary>
		public Dictionary<int, int> grades;


		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public ZOrbBoosterSettings()
		{
			// Created empty so lookups on a table with no rows miss rather than dereference null;
			// keys are grades, values booster amounts.
			grades = new Dictionary<int, int>();
		}
	}

	#endregion
}
