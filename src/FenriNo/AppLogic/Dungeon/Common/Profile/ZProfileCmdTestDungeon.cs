namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;

	
	#region class ZProfileCmdTestDungeon

	/// <summary>
	/// Profile command: Test dungeon.
	/// </summary>
	[Serializable]
	public class ZProfileCmdTestDungeon : ZProfileCmd
	{
	}

	#endregion
}
