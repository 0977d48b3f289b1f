using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Reward.Common.Settings;

namespace FenriNo.AppLogic.Offer.Common.Settings
{
    // Example of offer settings:
    // {
    // 	"id": "mana_one_time",
    // 	"type": "one_time",
    // 	"price_type": "in_app",
    // 	"price_offer": "2$",
    // 	"price_crossed": "5$",
    // 	"discount": 50,
    // 	"duration": 0,
    // 	"rewards": [{
    // 		"key": "mana",
    // 		"count": 150
    // 	}, {
    // 		"key": "energy",
    // 		"count": 100
    // 	}, {
    // 		"key": "coins",
    // 		"count": 80
    // 	}]
    // }

    [Serializable]
    public class ZOfferSettings : ICloneable
    {
        public string id;
        /// <summary>
        /// In configuration this is set from the section being parsed, not from a per-offer field.
        /// </summary>
        public ZOfferType type;    // "one_time" | "time_limited"
        /// <summary>
        /// Unknown price strings become InApp when parsed.
        /// </summary>
        public ZOfferPriceType priceType;          // "in_app" | "share_fb" | "ad" | "youtube"
        public string priceOffer;
        public string priceCrossed;
        /// <summary>
        /// Kept alongside priceOffer and priceCrossed; nothing here derives one from the others.
        /// </summary>
        public int discount;    // 0-100 the percent of discount if price is cutted price, one time offers uses discounts
        /// <summary>
        /// Read as int from "duration"; the sample shows 0 for a one_time offer.
        /// </summary>
        public int duration;
        public List<ZRewardBaseSettings> rewards;

        public ZOfferSettings()
        {
            rewards = new List<ZRewardBaseSettings>();
        }

        public object Clone()
        {
            ZOfferSettings clone = new ZOfferSettings()
            {
                id = string.IsNullOrEmpty(id) ? string.Empty : string.Copy(id),
                type = this.type,
                priceType = this.priceType,
                priceOffer = string.IsNullOrEmpty(priceOffer) ? string.Empty : string.Copy(priceOffer),
                priceCrossed = string.IsNullOrEmpty(priceCrossed) ? string.Empty : string.Copy(priceCrossed),
                discount = this.discount,
                duration = this.duration,
                rewards = (rewards != null) ? new List<ZRewardBaseSettings>() : null,
            };

            if (rewards != null)
            {
                foreach (ZRewardBaseSettings reward in rewards)
                {
                    // Each reward is cloned so edits to the clone never reach the shared settings
                    // object.
                    clone.rewards.Add((reward != null) ? reward.Clone() as ZRewardBaseSettings : null);
                }
            }

            return clone;
        }
    }
}
