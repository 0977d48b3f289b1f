/*
 * A profile event holding one goal id. Cloning writes it to the target only when the target has
 * this same type, mapping null or empty to empty.
 */
using System;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Mission.Common.Settings;


namespace FenriNo.AppLogic.Mission.Common.Profile
{
	[Serializable]
	public class ZProfileEventMissionGoalChanged : ZProfileEvent
	{
		public string goalId;


		#region implemented abstract members of ZProfileEvent
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			var eventObj = toObject as ZProfileEventMissionGoalChanged;
			if (eventObj != null)
			{
				eventObj.goalId = string.IsNullOrEmpty(this.goalId) ? string.Empty : string.Copy(this.goalId);
			}
		}
		#endregion
	}
}
