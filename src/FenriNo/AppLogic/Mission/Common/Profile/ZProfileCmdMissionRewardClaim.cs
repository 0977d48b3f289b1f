/*
 * A serializable profile command that carries one mission id and copies it into the target command
 * when cloned.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Mission.Common.Profile
{
	[Serializable]
	public class ZProfileCmdMissionRewardClaim : ZProfileCmd
	{
		public string missionId;


		#region implemented abstract members of ZProfileCmd
		protected override void DoCloneMembers(ZProfileCmd toObject)
		{
			var cmd = toObject as ZProfileCmdMissionRewardClaim;
			if (cmd != null)
			{
				// A null or empty id becomes an empty string in the copy, so the clone never holds
				// null.
				cmd.missionId = string.IsNullOrEmpty(this.missionId) ? string.Empty : string.Copy(this.missionId);
			}
		}
		#endregion
	}
}
