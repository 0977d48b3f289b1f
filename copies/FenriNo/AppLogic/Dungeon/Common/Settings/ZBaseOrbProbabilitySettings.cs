namespace FenriNo.AppLogic.Dungeon.Common.Settings
{
	using System;
	using System.Collections.Generic;


	#region class ZBaseOrbProbabilitySettings

	/// <summary>
	/// Dungeon: base orb probability settings.
	/// </summary>
	[Serializable]
	public class ZBaseOrbProbabilitySettings
	{
		/// <summary>
		/// Grades.
		/// </summary>
		public Dictionary<int, float> grades;


		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public ZBaseOrbProbabilitySettings()
		{
			// Created empty so a settings object with no parsed rows still answers lookups instead
			// of throwing on a null dictionary.
			grades = new Dictionary<int, float>();
		}
	}

	#endregion
}
