namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileCmdGradeOrbsGeneratorSet

	/// <summary>
	/// Profile command: grade set - orbs generator.
	/// </summary>
	[Serializable]
	public class ZProfileCmdGradeOrbsGeneratorSet : ZProfileCmd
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
			// A target of a different command type is skipped silently rather than throwing.
			ZProfileCmdGradeOrbsGeneratorSet toProfileCmd =
				toObject as ZProfileCmdGradeOrbsGeneratorSet;

			if (toProfileCmd != null)
			{
				toProfileCmd.grade = this.grade;
			}
		}
	}

	#endregion
}
