namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileCmdUpdateOrbsGenerator

	/// <summary>
	/// Profile command: Update orbs generator.
	/// </summary>
	[Serializable]
	public class ZProfileCmdUpdateOrbsGenerator : ZProfileCmd
	{
	}

	#endregion
}
