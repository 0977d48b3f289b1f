namespace FenriNo.AppLogic.Dungeon.Common.Settings
{
	using System;


	#region class ZOrbsGeneratorSettings

	/// <summary>
	/// Orbs generator settings.
	/// </summary>
	[Serializable]
	public class ZOrbsGeneratorSettings
	{
		/// <summary>
		/// Values range.
		/// </summary>
        public FenriNo.Settings.Core.ZRange<int> valuesRange;

		/// <summary>
		/// Duration (minutes).
		/// </summary>
		public TimeSpan duration;
	}

	#endregion
}
