/*
 * Serializable command asking the profile to take value chips from one upgradable object key,
 * naming a destination and a string context.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTrySpendChips : ZProfileCmd
    {
        public string upgradableObjectKey;
        public int value;
        public string destination;
        public Dictionary<string, string> context;

        public ZProfileCmdTrySpendChips()
        {
            context = new Dictionary<string, string>();
        }

        /// <summary>
        /// Fills toObject only when it is a ZProfileCmdTrySpendChips, and does not call
        /// base.DoCloneMembers. The key and destination become string.Empty when null or empty.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTrySpendChips cmdTrySpendChips = toObject as ZProfileCmdTrySpendChips;

            if (cmdTrySpendChips != null)
            {
                cmdTrySpendChips.upgradableObjectKey = string.IsNullOrEmpty(upgradableObjectKey) ? string.Empty : string.Copy(upgradableObjectKey);
                cmdTrySpendChips.value = value;
                cmdTrySpendChips.destination = string.IsNullOrEmpty(destination) ? string.Empty : string.Copy(destination);
                // The copied context is a new dictionary, or null if this one is null. Entries
                // with an empty key are dropped and null values become empty, so
                // {"s":"1","":"2","t":null} copies as {"s":"1","t":""}.
                cmdTrySpendChips.context = (context != null) ? new Dictionary<string, string>() : null;
                if (context != null)
                {
                    foreach (KeyValuePair<string, string> pair in context)
                    {
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            cmdTrySpendChips.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }
        }
    }
}
