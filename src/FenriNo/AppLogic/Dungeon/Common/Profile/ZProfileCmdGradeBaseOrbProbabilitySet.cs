namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileCmdGradeBaseOrbProbabilitySet

	/// <summary>
	/// Profile command: grade set - base orb probability.
	/// </summary>
	[Serializable]
	public class ZProfileCmdGradeBaseOrbProbabilitySet : ZProfileCmd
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
			// The base class supplies the target; if it is some other type the cast yields null
			// and nothing is copied.
			ZProfileCmdGradeBaseOrbProbabilitySet toProfileCmd =
				toObject as ZProfileCmdGradeBaseOrbProbabilitySet;

			if (toProfileCmd != null)
			{
				toProfileCmd.grade = this.grade;
			}
		}
	}

	#endregion
}
