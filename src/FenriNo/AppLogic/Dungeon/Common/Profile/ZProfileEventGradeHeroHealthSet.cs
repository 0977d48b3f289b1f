namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileEventGradeHeroHealthSet

	/// <summary>
	/// Profile Event: Hero Health Grade Set.
	/// </summary>
	[Serializable]
	public class ZProfileEventGradeHeroHealthSet : ZProfileEvent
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
			// A target of another event type casts to null and receives nothing.
			ZProfileEventGradeHeroHealthSet toProfileEvent =
				toObject as ZProfileEventGradeHeroHealthSet;

			if (toProfileEvent != null)
			{
				toProfileEvent.oldValue = this.oldValue;
				toProfileEvent.newValue = this.newValue;
			}
		}
	}

	#endregion
}
