namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileCmdGradeRoomObjectSet

	/// <summary>
	/// Profile command: grade set - room object.
	/// </summary>
	[Serializable]
	public class ZProfileCmdGradeRoomObjectSet : ZProfileCmd
	{
		/// <summary>
		/// Object type.
		/// </summary>
		public string objectType;

		/// <summary>
		/// Grade.
		/// </summary>
		public int grade;


		/// <summary>
		/// Copy member to another object.
		/// </summary>
		/// <param name="toObject">Object to copy.</param>
		protected override void DoCloneMembers(ZProfileCmd toObject)
		{
			ZProfileCmdGradeRoomObjectSet toProfileCmd =
				toObject as ZProfileCmdGradeRoomObjectSet;

			if (toProfileCmd != null)
			{
				// A null source type becomes an empty string in the copy, so the clone never holds
				// null here.
				toProfileCmd.objectType = string.IsNullOrEmpty(this.objectType) ? string.Empty : string.Copy(this.objectType);
				toProfileCmd.grade = this.grade;
			}
		}
	}

	#endregion
}
