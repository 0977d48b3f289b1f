namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;


	#region class ZProfileDataHero

	/// <summary>
	/// Profile: Dungeon Hero Data.
	/// </summary>   
	[Serializable]
	public class ZProfileDataHero : ICloneable
    {
		/// <summary>
		/// Grade.
		/// </summary>
		public int grade;


		/// <summary>
		/// Creates a new object that is a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public object Clone()
		{
			// Only the grade is copied; all fields are value types, so the copy shares nothing
			// with the source.
			ZProfileDataHero dataClone =
				new ZProfileDataHero()
				{
					grade = this.grade
				};

			return dataClone;
		}
    }

    #endregion
}
