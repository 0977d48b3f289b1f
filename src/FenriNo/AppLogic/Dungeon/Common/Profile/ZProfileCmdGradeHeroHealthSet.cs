namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileCmdGradeHeroHealthSet

	/// <summary>
	/// Profile command: grade set - hero health.
	/// </summary>
	[Serializable]
	public class ZProfileCmdGradeHeroHealthSet : ZProfileCmd
	{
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
			// Copies the grade only when the target is this same command type; otherwise the
			// method does nothing.
			ZProfileCmdGradeHeroHealthSet toProfileCmd =
				toObject as ZProfileCmdGradeHeroHealthSet;

			if (toProfileCmd != null)
			{
				toProfileCmd.grade = this.grade;
			}
		}
	}

	#endregion
}
