/*
 * Keeps, per offer type, the active trigger ids and the current offer settings as a serializable
 * profile event. Its clone override rebuilds both dictionaries in a destination of the same type,
 * so the copy shares no dictionary, list or settings object with the source.
 */
using System;
using System.Collections.Generic;

using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Offer.Common.Settings;


namespace FenriNo.AppLogic.Offer.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventOffersUpdated : ZProfileEvent
	{	
		public Dictionary<ZOfferType, List<string>> activeTriggersId;
		public Dictionary<ZOfferType, ZOfferSettings> currentActiveOffers;

		protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventOffersUpdated dest = toObject as ZProfileEventOffersUpdated;
            if (null != dest)
            {
                // Whatever the destination held before is replaced, and a null source dictionary
                // stays null.
                dest.activeTriggersId = (null != this.activeTriggersId) ? new Dictionary<ZOfferType, List<string>>() : null;
                dest.currentActiveOffers = (null != this.currentActiveOffers) ? new Dictionary<ZOfferType, ZOfferSettings>() : null;

                if (null != this.activeTriggersId)
                {
                    foreach (var kv in this.activeTriggersId)
                    {
                        // Each key is kept even when its list is null; otherwise it gets a fresh
                        // list, and null or empty ids become string.Empty.
                        dest.activeTriggersId[kv.Key] = (kv.Value != null) ? new List<string>() : null;
                        if (null != kv.Value)
                        {
                            foreach (string s in kv.Value)
                            {
                                dest.activeTriggersId[kv.Key].Add((string.IsNullOrEmpty(s)) ? string.Empty : string.Copy(s));
                            }
                        }
                    }
                }

                if (null != this.currentActiveOffers)
                {
                    foreach (var kv in this.currentActiveOffers)
                    {
                        // A null setting stays null, and so does a clone that is not a
                        // ZOfferSettings, because of the as cast.
                        dest.currentActiveOffers[kv.Key] = (kv.Value != null) ? kv.Value.Clone() as ZOfferSettings : null;
                    }
                }
            }
        } 

		public ZProfileEventOffersUpdated() 
		{}

	} // end of class ZProfileEventOffersUpdated
} // end of namespace
