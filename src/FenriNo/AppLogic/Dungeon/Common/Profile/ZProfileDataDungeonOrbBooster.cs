namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;


	#region class ZProfileDataDungeonOrbBooster

	/// <summary>
	/// Profile: Dungeon Orb Booster Data.
	/// </summary>   
	[Serializable]
	public class ZProfileDataDungeonOrbBooster : ICloneable
    {
		/// <summary>
		/// Grade.
		/// </summary>
		public int grade;

		/// <summary>
		/// Value.
		/// </summary>
		public int value;


		/// <summary>
		/// Creates a new object that is a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public object Clone()
		{
			// Grade and value are plain ints, so the copy is independent.
			ZProfileDataDungeonOrbBooster dataClone =
				new ZProfileDataDungeonOrbBooster()
				{
					value = this.value,
                    grade = this.grade
				};

			return dataClone;
		}
    }

    #endregion
}
