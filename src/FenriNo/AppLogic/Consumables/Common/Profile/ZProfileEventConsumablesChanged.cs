using FenriNo.AppLogic.Profile.Common;
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Consumables.Common.Profile {

    /// <summary>
    /// Base for events that change a consumable amount; delta is relative to the current amount, so
    /// it may be negative.
    /// </summary>
    [Serializable]
    public abstract class ZProfileEventConsumablesChanged : ZProfileEvent {
        /// <summary>
        /// Self-identify this event as the one that was initiated by given source.
        /// </summary>
        public string initiator;

        /// <summary>
        /// how much given consumable must change by comparing to current amount.
        /// </summary>
        public int delta;

        /// <summary>
        /// Optional context data that can provide additional info in factory
        /// how package of given consumables should be created, who should it be sent and etc.
        /// </summary>
        public Dictionary<string, string> context;

        /// <summary>
        /// Starts with an empty context so callers can add keys without a null check.
        /// </summary>
        protected ZProfileEventConsumablesChanged()
        {
            context = new Dictionary<string, string>();
        }

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var castedToObject = toObject as ZProfileEventConsumablesChanged;
            if (castedToObject != null)
            {
                // A null initiator is cloned as an empty string, not null.
                castedToObject.initiator = string.IsNullOrEmpty(initiator) ? string.Empty : string.Copy(initiator);
                castedToObject.delta = delta;
                // A null context stays null in the clone rather than becoming empty, so callers
                // can still tell the two apart.
                castedToObject.context = context == null ? null : new Dictionary<string, string>();
                if (context != null)
                {
                    foreach (var pair in context)
                    {
                        // Entries with a null or empty key are dropped from the clone, and null
                        // values come back as empty strings.
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            castedToObject.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }
        }
    }

}
