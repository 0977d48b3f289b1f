/*
 * A profile event that pairs a mission id with its progress. Cloning copies both, so the target
 * shares no progress object with the source.
 */
using System;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Mission.Common.Settings;


namespace FenriNo.AppLogic.Mission.Common.Profile
{
	[Serializable]
	public class ZProfileEventMissionAppeared : ZProfileEvent
	{
		public string missionId;
		public ZMissionProgress progress;


		#region implemented abstract members of ZProfileEvent
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			var eventObj = toObject as ZProfileEventMissionAppeared;
			if (eventObj != null)
			{
				// Null progress stays null, and a null or empty id becomes an empty string.
				eventObj.progress = this.progress != null ? this.progress.Clone() as ZMissionProgress : null;
				eventObj.missionId = string.IsNullOrEmpty(this.missionId) ? string.Empty : string.Copy(this.missionId);
			}
		}
		#endregion
	}
}
