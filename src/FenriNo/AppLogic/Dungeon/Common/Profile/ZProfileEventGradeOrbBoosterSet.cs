namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileEventGradeOrbBoosterSet

	/// <summary>
	/// Profile Event: Orb Booster Grade Set.
	/// </summary>
	[Serializable]
	public class ZProfileEventGradeOrbBoosterSet : ZProfileEvent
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
			// Both values are copied only when the cast to this event type succeeds.
			ZProfileEventGradeOrbBoosterSet toProfileEvent =
				toObject as ZProfileEventGradeOrbBoosterSet;

			if (toProfileEvent != null)
			{
				toProfileEvent.oldValue = this.oldValue;
				toProfileEvent.newValue = this.newValue;
			}
		}
	}

	#endregion
}
