namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileCmdGradeOrbBoosterSet

	/// <summary>
	/// Profile command: grade set - orb booster.
	/// </summary>
	[Serializable]
	public class ZProfileCmdGradeOrbBoosterSet : ZProfileCmd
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
			// Cast fails to null for any other command type, and then the grade is not copied.
			ZProfileCmdGradeOrbBoosterSet toProfileCmd =
				toObject as ZProfileCmdGradeOrbBoosterSet;

			if (toProfileCmd != null)
			{
				toProfileCmd.grade = this.grade;
			}
		}
	}

	#endregion
}
