namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;


	#region class ZProfileDataDungeonBaseOrbProbability

	/// <summary>
	/// Profile: Dungeon Base Orb Probability Data.
	/// </summary>   
	[Serializable]
	public class ZProfileDataDungeonBaseOrbProbability : ICloneable
    {
		/// <summary>
		/// Grade.
		/// </summary>
		public int grade;

		/// <summary>
		/// Probability.
		/// </summary>
		public float probability;


		/// <summary>
		/// Creates a new object that is a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public object Clone()
		{
			// Both fields are value types, so this copy is fully independent of the source.
			ZProfileDataDungeonBaseOrbProbability dataClone =
				new ZProfileDataDungeonBaseOrbProbability()
				{
                    grade = this.grade,
                    probability = this.probability,
				};

			return dataClone;
		}
    }

    #endregion
}
