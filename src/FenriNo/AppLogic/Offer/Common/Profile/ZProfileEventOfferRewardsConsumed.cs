/*
 * Records an offer's type, id and reward settings as a serializable profile event. Its clone
 * override gives a destination of the same type its own copies of the id string, the reward list
 * and each reward setting.
 */
using System;
using System.Collections.Generic;

using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Offer.Common.Settings;


namespace FenriNo.AppLogic.Offer.Common.Profile
{
	[System.Serializable]
	public class ZProfileEventOfferRewardsConsumed : ZProfileEvent
	{	
		public ZOfferType offerType;
		public string offerid;
        public List<FenriNo.AppLogic.Reward.Common.Settings.ZRewardBaseSettings> rewards;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            // If toObject is not this type, the as cast yields null and nothing is copied.
            ZProfileEventOfferRewardsConsumed dest = toObject as ZProfileEventOfferRewardsConsumed;
            if (null != dest)
            {
                dest.offerType = this.offerType;
                dest.offerid = (string.IsNullOrEmpty(this.offerid)) ? string.Empty : string.Copy(this.offerid);
                // A null list stays null; any other list, even an empty one, becomes a new list,
                // and null entries stay null.
                dest.rewards = (null != this.rewards) ? new List<Reward.Common.Settings.ZRewardBaseSettings>() : null;
                if (null != this.rewards)
                {
                    foreach (Reward.Common.Settings.ZRewardBaseSettings r in this.rewards)
                    {
                        dest.rewards.Add((r != null) ? r.Clone() as Reward.Common.Settings.ZRewardBaseSettings : null);
                    }
                }
            }
        } 

        public ZProfileEventOfferRewardsConsumed() { }

    } // end of class ZProfileEventOfferRewardsConsumed
} // end of namespace
