namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileCmdGradeGoldGeneratorSet

	/// <summary>
	/// Profile command: grade set - gold generator.
	/// </summary>
	[Serializable]
	public class ZProfileCmdGradeGoldGeneratorSet : ZProfileCmd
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
			// A target of another type casts to null and is left untouched, so the grade is copied
			// only to the same command type.
			ZProfileCmdGradeGoldGeneratorSet toProfileCmd =
				toObject as ZProfileCmdGradeGoldGeneratorSet;

			if (toProfileCmd != null)
			{
				toProfileCmd.grade = this.grade;
			}
		}
	}

	#endregion
}
