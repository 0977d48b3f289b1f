namespace FenriNo.AppLogic.Dungeon.Common.Settings
{
	using FenriNo.AppLogic.Settings.Common;


	#region class ZSettingsKey

	/// <summary>
	/// Dungeon settings key class.
	/// </summary>
	[ZAttSettingsKeyClass]
	public static class ZSettingsKey
	{
		/// <summary>
		/// Gets the key for orbs generator settings.
		/// </summary>
		/// <param name="args">Arguments to generate the key.</param>
		/// <returns>Key generated.</returns>
		[ZAttSettingsKeyMethod(typeof(ZOrbsGeneratorTableSettings))]
		public static string GetKeyForOrbsGenerator(object[] args = null)
		{
			// The args are ignored, so every call yields the same key; the parser stores the orbs
			// generator table under this key.
			return "orbs_generator";
		}


		/// <summary>
		/// Gets the key for gold generator settings.
		/// </summary>
		/// <param name="args">Arguments to generate the key.</param>
		/// <returns>Key generated.</returns>
		[ZAttSettingsKeyMethod(typeof(ZGoldGeneratorTableSettings))]
		public static string GetKeyForGoldGenerator(object[] args = null)
		{
			// Fixed key, args unused; it must match whatever reader fetches the gold generator
			// table, since the parser stores the table under it.
			return "gold_generator";
		}


		/// <summary>
		/// Gets the key for base orb probability settings.
		/// </summary>
		/// <param name="args">Arguments to generate the key.</param>
		/// <returns>Key generated.</returns>
		[ZAttSettingsKeyMethod(typeof(ZBaseOrbProbabilitySettings))]
		public static string GetKeyForOrbProbability(object[] args = null)
		{
			// Fixed key, args unused; note it differs from the JSON section name
			// "base_orb_probability_grades" that the convertor maps to this parser.
			return "base_orb_probability";
		}


		/// <summary>
		/// Gets the key for orb booster settings.
		/// </summary>
		/// <param name="args">Arguments to generate the key.</param>
		/// <returns>Key generated.</returns>
		[ZAttSettingsKeyMethod(typeof(ZOrbBoosterSettings))]
		public static string GetKeyForOrbBooster(object[] args = null)
		{
			// Fixed key, args unused; the JSON section is "orb_booster_grades" but the stored key
			// is this shorter name.
			return "orb_booster";
		}
	}

	#endregion
}
