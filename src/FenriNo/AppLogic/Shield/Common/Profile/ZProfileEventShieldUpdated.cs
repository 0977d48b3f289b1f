/*
 * Profile event carrying a shield end time. Its clone override copies that time only when the
 * target is the same event type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Shield.Common.Profile
{
	[Serializable]
	public class ZProfileEventShieldUpdated : ZProfileEvent
	{
        public DateTime endTime;

		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			if (toObject is ZProfileEventShieldUpdated tEvent)
			{
				tEvent.endTime = endTime;
			}
		}
	}
}
