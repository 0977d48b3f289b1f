namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileEventGradeBaseOrbProbabilitySet

	/// <summary>
	/// Profile Event: Base Orb Probability Grade Set.
	/// </summary>
	[Serializable]
	public class ZProfileEventGradeBaseOrbProbabilitySet : ZProfileEvent
	{
		/// <summary>
		/// Old value.
		/// </summary>
		public int oldValue;


		/// <summary>
		/// New value.
		/// </summary>
		public int newValue;


		/// <summary>
		/// Copy member to another object.
		/// </summary>
		/// <param name="toObject">Object to copy.</param>
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			// Copies both grades only when the target is this event type; a null cast leaves the
			// target as it was.
			ZProfileEventGradeBaseOrbProbabilitySet toProfileEvent =
				toObject as ZProfileEventGradeBaseOrbProbabilitySet;

			if (toProfileEvent != null)
			{
				toProfileEvent.oldValue = this.oldValue;
				toProfileEvent.newValue = this.newValue;
			}
		}
	}

	#endregion
}
