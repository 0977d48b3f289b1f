namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;


	#region class ZProfileDataDungeonOrbsGenerator

	/// <summary>
	/// Profile: Dungeon Orbs Generator Data.
	/// </summary>   
	[Serializable]
	public class ZProfileDataDungeonOrbsGenerator : ICloneable
    {
		/// <summary>
		/// Grade.
		/// </summary>
		public int grade;

		/// <summary>
		/// Duration.
		/// </summary>
		public TimeSpan duration;

		/// <summary>
		/// Values range.
		/// </summary>
		public FenriNo.Settings.Core.ZRange<int> valuesRange;

		/// <summary>
		/// Last time that orbs generator were devastated.
		/// </summary>
		public DateTime lastTimeGeneratorDevastated;

		/// <summary>
		/// True if this generator is ready to be devastated.
		/// </summary>
		public bool readyToDevastate;

		/// <summary>
		/// Value to devastate.
		/// </summary>
		public int valueToDevastate;

		/// <summary>
		/// The grade to apply after this generator is devastated.
		/// </summary>
		public int gradeToApply;


		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public ZProfileDataDungeonOrbsGenerator()
		{
            // Set up front so valuesRange is not null on a new instance; deserialized data may
            // still carry null, which Clone keeps.
            this.valuesRange = new FenriNo.Settings.Core.ZRange<int>();
		}


		/// <summary>
		/// Creates a new object that is a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public object Clone()
		{
			// valuesRange is rebuilt as a new range instead of shared, so editing the clone's min
			// or max leaves the source alone.
			ZProfileDataDungeonOrbsGenerator dataClone =
				new ZProfileDataDungeonOrbsGenerator()
				{
                    valueToDevastate = this.valueToDevastate,
                    grade = this.grade,
                    gradeToApply = this.gradeToApply,
					duration = this.duration,
					readyToDevastate = this.readyToDevastate,
					lastTimeGeneratorDevastated = this.lastTimeGeneratorDevastated,
					valuesRange = this.valuesRange == null ? null : new FenriNo.Settings.Core.ZRange<int>()
                    {
                        min = this.valuesRange.min,
                        max = this.valuesRange.max
                    }
				};

			return dataClone;
		}
    }

    #endregion
}
