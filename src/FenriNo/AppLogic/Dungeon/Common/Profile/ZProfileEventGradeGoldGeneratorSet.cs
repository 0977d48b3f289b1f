namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileEventGradeGoldGeneratorSet

	/// <summary>
	/// Profile Event: Gold Generator Grade Set.
	/// </summary>
	[Serializable]
	public class ZProfileEventGradeGoldGeneratorSet : ZProfileEvent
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
			// The old and new grades are copied only into a target of the same event type.
			ZProfileEventGradeGoldGeneratorSet toProfileEvent =
				toObject as ZProfileEventGradeGoldGeneratorSet;

			if (toProfileEvent != null)
			{
				toProfileEvent.oldValue = this.oldValue;
				toProfileEvent.newValue = this.newValue;
			}
		}
	}

	#endregion
}
