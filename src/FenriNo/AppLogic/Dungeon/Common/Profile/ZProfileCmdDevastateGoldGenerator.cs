namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileCmdDevastateGoldGenerator

	/// <summary>
	/// Profile command: Devastate gold generator.
	/// </summary>
	[Serializable]
	public class ZProfileCmdDevastateGoldGenerator : ZProfileCmd
	{
	}

	#endregion
}
