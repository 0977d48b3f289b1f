namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;


	#region class ZProfileEventOrbsGeneratorDevastateFailed

	/// <summary>
	/// Profile Event: Orbs generator devastate failed.
	/// </summary>
	[Serializable]
	public class ZProfileEventOrbsGeneratorDevastateFailed : ZProfileEvent
	{
		/// <summary>
		/// Reason.
		/// </summary>
		public string reason;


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
			ZProfileEventOrbsGeneratorDevastateFailed toProfileEvent =
				toObject as ZProfileEventOrbsGeneratorDevastateFailed;

			if (toProfileEvent != null)
			{
				// A null reason becomes an empty string in the clone.
				toProfileEvent.reason = string.IsNullOrEmpty(this.reason) ? string.Empty : string.Copy (this.reason);
				toProfileEvent.time = this.time;
				toProfileEvent.grade = this.grade;
				toProfileEvent.duration = this.duration;
				toProfileEvent.valueToDevastate = this.valueToDevastate;
			}
		}
	}

	#endregion
}
