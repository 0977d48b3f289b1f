namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;


	#region class ZProfileEventOrbsGeneratorDevasted

	/// <summary>
	/// Profile Event: Orbs generator devastated.
	/// </summary>
	[Serializable]
	public class ZProfileEventOrbsGeneratorDevasted : ZProfileEvent
	{

		/// <summary>
		/// Devastated value.
		/// </summary>
		public int devastatedValue;


		/// <summary>
		/// Time when the reward was claimed.
		/// </summary>
		public DateTime time;

		/// <summary>
		/// Grade.
		/// </summary>
		public int grade;

		/// <summary>
		/// Value to devastate.
		/// </summary>
		public int valueToDevastate;

		/// <summary>
		/// Duration.
		/// </summary>
		public TimeSpan duration;


		/// <summary>
		/// Copy member to another object.
		/// </summary>
		/// <param name="toObject">Object to copy.</param>
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			ZProfileEventOrbsGeneratorDevasted toProfileEvent =
				toObject as ZProfileEventOrbsGeneratorDevasted;

			if (toProfileEvent != null)
			{
				// Every copied field is a value type, so the clone shares nothing with the source.
				toProfileEvent.devastatedValue = this.devastatedValue;
				toProfileEvent.time = this.time;
				toProfileEvent.grade = this.grade;
				toProfileEvent.duration = this.duration;
				toProfileEvent.valueToDevastate = this.valueToDevastate;
			}
		}
	}

	#endregion
}
