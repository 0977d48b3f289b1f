namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileEventGradeOrbsGeneratorSet

	/// <summary>
	/// Profile Event: Orbs Generator Grade Set.
	/// </summary>
	[Serializable]
	public class ZProfileEventGradeOrbsGeneratorSet : ZProfileEvent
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
			// Skipped silently when the target is a different event type.
			ZProfileEventGradeOrbsGeneratorSet toProfileEvent =
				toObject as ZProfileEventGradeOrbsGeneratorSet;

			if (toProfileEvent != null)
			{
				toProfileEvent.oldValue = this.oldValue;
				toProfileEvent.newValue = this.newValue;
			}
		}
	}

	#endregion
}
