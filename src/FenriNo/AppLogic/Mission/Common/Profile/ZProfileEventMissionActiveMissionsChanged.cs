/*
 * A profile event that lists active mission ids. It starts with an empty list, and cloning gives
 * the target its own copy of that list.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;


namespace FenriNo.AppLogic.Mission.Common.Profile
{
	[Serializable]
	public class ZProfileEventMissionActiveMissionsChanged : ZProfileEvent
	{
		public List<string> activeMissions;


		public ZProfileEventMissionActiveMissionsChanged()
		{
			activeMissions = new System.Collections.Generic.List<string>();
		}


		#region implemented abstract members of ZProfileEvent
		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			var eventObj = toObject as ZProfileEventMissionActiveMissionsChanged;
			if (eventObj != null)
			{
				// A null source list gives a null list on the target; otherwise a fresh list is
				// filled, with null or empty ids stored as empty strings.
				eventObj.activeMissions = this.activeMissions != null
					? new System.Collections.Generic.List<string>() : null;

				if (this.activeMissions != null)
				{
					foreach(var item in this.activeMissions)
						eventObj.activeMissions.Add(string.IsNullOrEmpty(item) ? string.Empty : string.Copy(item));
				}
			}
		}
		#endregion
	}
}
