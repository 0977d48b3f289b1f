namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileCmdDevastateOrbsGenerator

	/// <summary>
	/// Profile command: Devastate orbs generator.
	/// </summary>
	[Serializable]
	public class ZProfileCmdDevastateOrbsGenerator : ZProfileCmd
	{
	}

	#endregion
}
