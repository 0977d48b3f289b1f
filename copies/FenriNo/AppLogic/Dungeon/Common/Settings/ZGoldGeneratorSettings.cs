namespace FenriNo.AppLogic.Dungeon.Common.Settings
{
	using System;


	#region class ZGoldGeneratorSettings

	/// <summary>
	/// Dungeon: gold generator settings.
	/// </summary>
	[Serializable]
	public class ZGoldGeneratorSettings
	{
		/// <summary>
		/// Value.
		/// </summary>
		public int value;

		/// <summary>
		/// Duration (minutes).
		/// </summary>
		public TimeSpan duration;
	}

	#endregion
}
