namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileEventGradeRoomObjectSet

	/// <summary>
	/// Profile Event: Room Objects Grade Set.
	/// </summary>
	[Serializable]
	public class ZProfileEventGradeRoomObjectSet : ZProfileEvent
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
		/// String type of room object.
		/// </summary>
		public string type;


		/// <summary>
		/// Copy member to another object.
		/// </summary>
		/// <param name="toObject">Object to copy.</param>
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
            ZProfileEventGradeRoomObjectSet toProfileEvent =
                toObject as ZProfileEventGradeRoomObjectSet;

			if (toProfileEvent != null)
			{
                toProfileEvent.oldValue = this.oldValue;
                toProfileEvent.newValue = this.newValue;
                // A null type becomes an empty string in the copy, so a round trip through cloning
                // loses the null.
                toProfileEvent.type = string.IsNullOrEmpty(this.type) ? string.Empty : string.Copy(this.type);
			}
		}
	}

	#endregion
}
