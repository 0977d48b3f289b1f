/*
 * Records when an offer trigger fire was handled and which offer ids it activated. The constructor
 * starts with an empty id list, and the clone override rebuilds that list in the destination.
 */
using System;
using System.Collections.Generic;

using FenriNo.AppLogic.Profile.Common;



namespace FenriNo.AppLogic.Offer.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventOfferTriggerFireHandled : ZProfileEvent
	{
		public ZProfileEventOfferTriggerFireHandled() : base()
		{
			this.activatedOffers = new List<string>();
		}

		public DateTime activatedTime;
		public List<string> activatedOffers;

		protected override void DoCloneMembers(ZProfileEvent toObject)
		{
			ZProfileEventOfferTriggerFireHandled dest = toObject as ZProfileEventOfferTriggerFireHandled;
			if (null != dest)
			{
				dest.activatedTime = this.activatedTime;
				dest.activatedOffers = (null != this.activatedOffers) ? new List<string>() : null;
				if (null != this.activatedOffers)
				{
					foreach(string offerId in this.activatedOffers)
					{
						// Null and empty ids both become string.Empty in the copy.
						dest.activatedOffers.Add((string.IsNullOrEmpty(offerId)) ? string.Empty : string.Copy(offerId));
					}
				}
			}
		}

	} // end of class ZProfileEventOfferTriggerFireHandled
} // end of namespace
