/*
 * A profile event holding one mission id, which cloning copies to the target event, turning a null
 * or empty id into an empty string.
 */
using System;
using FenriNo.AppLogic.Profile.Common;


namespace FenriNo.AppLogic.Mission.Common.Profile
{
	[Serializable]
	public class ZProfileEventMissionCompleted : ZProfileEvent
	{
		public string missionId;


		#region implemented abstract members of ZProfileEvent
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			var eventObj = toObject as ZProfileEventMissionCompleted;
			if (eventObj != null)
			{
				eventObj.missionId = string.IsNullOrEmpty(this.missionId) ? string.Empty : string.Copy(this.missionId);
			}
		}
		#endregion
	}
}
