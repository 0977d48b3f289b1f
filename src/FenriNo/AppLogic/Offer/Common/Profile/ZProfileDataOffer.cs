/*
 * Holds a profile's offer state, keyed either by ZOfferType or by an offer id string: node
 * progress, start, decision and end times, fire counts, the active offer per type, the triggers
 * still to check, and a login count. Clone builds a deep copy field by field. It copies strings
 * with string.Copy and copies node progress through ZNodesMapInfo.Clone, so the copy can be
 * changed without touching the source.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Offer.Common.Settings;

namespace FenriNo.AppLogic.Offer.Common.Profile
{
    [Serializable]
    public class ZProfileDataOffer : ICloneable
    {
        public Dictionary<ZOfferType, DateTime> lastNodeEndTime = new Dictionary<ZOfferType, DateTime>();
        public Dictionary<string, DateTime> offerStartedTime = new Dictionary<string, DateTime>();
        public Dictionary<string, int> offerFiredTimes = new Dictionary<string, int>(); // key - offer session id,  value - times fired before
        public Dictionary<string, DateTime> offerDecisionTime = new Dictionary<string, DateTime>(); // key - offer session id,  value - time of last decision
        public Dictionary<ZOfferType, ZNodesMapInfo> nodeMapsInfo = new Dictionary<ZOfferType, ZNodesMapInfo>();
        /// <summary>
        /// Unlike the other dictionaries this one has no initializer, so it stays null until
        /// assigned, and Clone keeps it null in that case.
        /// </summary>
        public Dictionary<ZOfferType, string> currentActiveOffers;
        public int loginsCount;
        public Dictionary<ZOfferType, List<string>> activeTriggersId = new Dictionary<ZOfferType, List<string>>();  // offer node triggers witch should be checked

        /// <summary>
        /// Every dictionary except currentActiveOffers is created empty on the clone, so a null
        /// source dictionary comes back as an empty one rather than null.
        /// </summary>
        public object Clone()
        {
            ZProfileDataOffer clone = new ZProfileDataOffer()
            {
                loginsCount = this.loginsCount,
            };

            if (lastNodeEndTime != null)
            {
                foreach (KeyValuePair<ZOfferType, DateTime> timeInfo in lastNodeEndTime)
                {
                    clone.lastNodeEndTime[timeInfo.Key] = timeInfo.Value;
                }
            }

            if (offerStartedTime != null)
            {
                foreach (KeyValuePair<string, DateTime> timeInfo in offerStartedTime)
                {
                    // Entries with a null or empty key are dropped from the copy; offerFiredTimes
                    // and offerDecisionTime below follow the same rule.
                    if (!string.IsNullOrEmpty(timeInfo.Key))
                    {
                        clone.offerStartedTime[string.Copy(timeInfo.Key)] = timeInfo.Value;
                    }
                }
            }

            if (offerFiredTimes != null)
            {
                foreach (KeyValuePair<string, int> fireTimesInfo in offerFiredTimes)
                {
                    if (!string.IsNullOrEmpty(fireTimesInfo.Key))
                    {
                        clone.offerFiredTimes[string.Copy(fireTimesInfo.Key)] = fireTimesInfo.Value;
                    }
                }
            }

            if (offerDecisionTime != null)
            {
                foreach (KeyValuePair<string, DateTime> timeInfo in offerDecisionTime)
                {
                    if (!string.IsNullOrEmpty(timeInfo.Key))
                    {
                        clone.offerDecisionTime[string.Copy(timeInfo.Key)] = timeInfo.Value;
                    }
                }
            }

            if (nodeMapsInfo != null)
            {
                foreach(KeyValuePair<ZOfferType, ZNodesMapInfo> nodeMapInfo in nodeMapsInfo)
                {
                    // Null progress entries are kept as null; every other entry gets its own copy,
                    // including its own copy of the current node sequence.
                    clone.nodeMapsInfo[nodeMapInfo.Key] = (nodeMapInfo.Value != null) ? nodeMapInfo.Value.Clone() as ZNodesMapInfo : null;
                }
            }

            if (currentActiveOffers != null)
            {
                clone.currentActiveOffers = new Dictionary<ZOfferType, string>();
                foreach (KeyValuePair<ZOfferType, string> activeInfo in currentActiveOffers)
                {
                    // A null or empty offer id is written as string.Empty, so the clone never
                    // holds null values in this dictionary.
                    clone.currentActiveOffers[activeInfo.Key] = string.IsNullOrEmpty(activeInfo.Value) ? string.Empty : string.Copy(activeInfo.Value);
                }
            }

            if (activeTriggersId != null)
            {
                foreach (KeyValuePair<ZOfferType, List<string>> activeTriggers in activeTriggersId)
                {
                    // A null trigger list stays null; otherwise a new list receives each trigger,
                    // with null ones turned into string.Empty, so ["a", null] becomes ["a", ""].
                    clone.activeTriggersId[activeTriggers.Key] = (activeTriggers.Value == null) ? null : new List<string>();
                    if (activeTriggers.Value != null)
                    {
                        foreach (string trigger in activeTriggers.Value)
                        {
                            clone.activeTriggersId[activeTriggers.Key].Add(string.IsNullOrEmpty(trigger) ? string.Empty : string.Copy(trigger));
                        }
                    }
                }
            }

            return clone;
        }
    }
}
