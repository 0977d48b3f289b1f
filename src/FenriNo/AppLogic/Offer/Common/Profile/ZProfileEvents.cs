/*
 * Defines profile events for offers: one carries the updated list of trigger ids, the other
 * carries a found offer's settings together with the profile's active triggers, active offers and
 * offer start times. Each DoCloneMembers fills a target of its own type by deep copy and leaves
 * the target untouched if it is a different event type.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Offer.Common.Profile
{
    // Each time active triggers are updated by poping new offer, this event is fired
    [Serializable]
    public class ZProfileEventOfferActiveTriggersUpdated : ZProfileEvent
    {
        public List<string> triggers;

        /// <summary>
        /// Starts with an empty list, so a newly built event never has null triggers.
        /// </summary>
        public ZProfileEventOfferActiveTriggersUpdated()
        {
            triggers = new List<string>();
        }

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventOfferActiveTriggersUpdated profileEvent = toObject as ZProfileEventOfferActiveTriggersUpdated;
            if (profileEvent != null)
            {
                // A null list stays null on the copy; null or empty entries become string.Empty.
                profileEvent.triggers = (triggers != null) ? new List<string>() : null;
                if (triggers != null)
                {
                    foreach (string trigger in triggers)
                    {
                        profileEvent.triggers.Add(string.IsNullOrEmpty(trigger) ? string.Empty : string.Copy(trigger));
                    }
                }
            }
        }
    }

    // Each times trigger is fired and some offer is really found, this event is sent
    // If offer isn't suitable by conditions and frequences, no event is sent
    // Offer data decision maker reacts to this event by applying offer for profile or rejects offer
    [Serializable]
    public class ZProfileEventOfferFoundSuitable : ZProfileEvent
    {
        /// <summary>
        /// Copied through ZOfferSettings.Clone, which also clones each reward and turns null or
        /// empty strings into string.Empty.
        /// </summary>
        public ZOfferSettings offerSettings;
        public Dictionary<ZOfferType, List<string>> activeTriggersId;
        public Dictionary<ZOfferType, ZOfferSettings> currentActiveOffers;
        public Dictionary<string, DateTime> offersStartedTime;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventOfferFoundSuitable profileEvent = toObject as ZProfileEventOfferFoundSuitable;
            if (profileEvent != null)
            {
                profileEvent.offerSettings = (offerSettings != null) ? offerSettings.Clone() as ZOfferSettings : null;

                // All three containers are created first, null where the source is null, so the
                // loops below can write into them without further checks.
                profileEvent.activeTriggersId = (activeTriggersId != null) ? new Dictionary<ZOfferType, List<string>>() : null;
                profileEvent.currentActiveOffers = (currentActiveOffers != null) ? new Dictionary<ZOfferType, ZOfferSettings>() : null;
                profileEvent.offersStartedTime = (offersStartedTime != null) ? new Dictionary<string, DateTime>() : null;

                if (activeTriggersId != null)
                {
                    foreach (KeyValuePair<ZOfferType, List<string>> activeTriggers in activeTriggersId)
                    {
                        // Same rule as for the trigger list above: a null list stays null and null
                        // trigger ids become string.Empty.
                        profileEvent.activeTriggersId[activeTriggers.Key] = (activeTriggers.Value != null) ? new List<string>() : null;
                        if (activeTriggers.Value != null)
                        {
                            foreach (string trigger in activeTriggers.Value)
                            {
                                profileEvent.activeTriggersId[activeTriggers.Key].Add(string.IsNullOrEmpty(trigger) ? string.Empty : string.Copy(trigger));
                            }
                        }
                    }
                }

                if (currentActiveOffers != null)
                {
                    foreach (KeyValuePair<ZOfferType, ZOfferSettings> activeOffer in currentActiveOffers)
                    {
                        // Null offer settings stay null under their offer type key; others are
                        // cloned so the copy shares no settings object with the source.
                        profileEvent.currentActiveOffers[activeOffer.Key] = (activeOffer.Value != null) ? activeOffer.Value.Clone() as ZOfferSettings : null;
                    }
                }

                if (offersStartedTime != null)
                {
                    foreach (KeyValuePair<string, DateTime> timeInfo in offersStartedTime)
                    {
                        // Start times with a null or empty offer key are left out of the copy, as
                        // in ZProfileDataOffer.Clone.
                        if (!string.IsNullOrEmpty(timeInfo.Key))
                        {
                            profileEvent.offersStartedTime[string.Copy(timeInfo.Key)] = timeInfo.Value;
                        }
                    }
                }
            }
        }
    }
}
