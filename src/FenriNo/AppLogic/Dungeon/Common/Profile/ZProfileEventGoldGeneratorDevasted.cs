namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;


	#region class ZProfileEventGoldGeneratorDevasted

	/// <summary>
	/// Profile Event: Gold generator devastated.
	/// </summary>
	[Serializable]
	public class ZProfileEventGoldGeneratorDevasted : ZProfileEvent
	{

		/// <summary>
		/// Mined value.
		/// </summary>
		public int minedValue;


		/// <summary>
		/// Time when the reward was claimed.
		/// </summary>
		public DateTime time;

        /// <summary>
        /// Grade at the moment of reward recolected
        /// </summary>
        public int grade;

        /// <summary>
        /// Mining duration time in minutes of the mining.
        /// </summary>
        public TimeSpan miningDuration;

        /// <summary>
        /// Mining value at the moment of the mining.
        /// </summary>
        public int miningValue;

		/// <summary>
		/// Copy member to another object.
		/// </summary>
		/// <param name="toObject">Object to copy.</param>
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			// Copies all five fields only into the same event type; time and duration are value
			// types, so nothing is shared.
			ZProfileEventGoldGeneratorDevasted toProfileEvent =
				toObject as ZProfileEventGoldGeneratorDevasted;

			if (toProfileEvent != null)
			{
				toProfileEvent.minedValue = this.minedValue;
				toProfileEvent.time = this.time;
                toProfileEvent.grade = this.grade;
                toProfileEvent.miningDuration = this.miningDuration;
                toProfileEvent.miningValue = this.miningValue;
			}
		}
	}

	#endregion
}
