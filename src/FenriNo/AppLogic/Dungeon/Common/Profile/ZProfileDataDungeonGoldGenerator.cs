namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;


	#region class ZProfileDataDungeonGoldGenerator

	/// <summary>
	/// Profile: Dungeon Gold Generator Data.
	/// </summary>   
	[Serializable]
	public class ZProfileDataDungeonGoldGenerator : ICloneable
    {
		/// <summary>
		/// Value.
		/// </summary>
        public int value;

		/// <summary>
		/// Grade.
		/// </summary>
		public int grade;

		/// <summary>
		/// Duration.
		/// </summary>
		public TimeSpan duration;

		/// <summary>
		/// Last time that gold generator was devastated.
		/// </summary>
		public DateTime lastTimeGeneratorDevastated;

		/// <summary>
		/// The grade to apply after this generator is devastated.
		/// </summary>
		public int gradeToApply;



		/// <summary>
		/// Creates a new object that is a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public object Clone()
		{
			// Every field is a value type, including the DateTime and TimeSpan, so a memberwise
			// copy is a full deep copy.
			ZProfileDataDungeonGoldGenerator dataClone =
				new ZProfileDataDungeonGoldGenerator()
				{
					value = this.value,
                    grade = this.grade,
					duration = this.duration,
					gradeToApply = this.gradeToApply,
					lastTimeGeneratorDevastated = this.lastTimeGeneratorDevastated
				};

			return dataClone;
		}
    }

    #endregion
}
