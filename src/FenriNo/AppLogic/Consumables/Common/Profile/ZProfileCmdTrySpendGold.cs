/*
 * Serializable command asking the profile to take value gold, naming a destination and a string
 * context dictionary.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTrySpendGold : ZProfileCmd 
    {
        public int value;
        public string destination;
        public Dictionary<string, string> context;

        public ZProfileCmdTrySpendGold()
        {
            context = new Dictionary<string, string>();
        }

        /// <summary>
        /// Writes value, destination and context into toObject only when it is this type, and does
        /// not call base.DoCloneMembers. A null or empty destination becomes string.Empty.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTrySpendGold cmdTrySpendGold = toObject as ZProfileCmdTrySpendGold;

            if (cmdTrySpendGold != null)
            {
                cmdTrySpendGold.value = value;
                cmdTrySpendGold.destination = string.IsNullOrEmpty(destination) ? string.Empty : string.Copy(destination);
                // The copy gets its own dictionary or null, skipping entries with an empty key and
                // turning null values into string.Empty.
                cmdTrySpendGold.context = (context != null) ? new Dictionary<string, string>() : null;
                if (context != null)
                {
                    foreach (KeyValuePair<string, string> pair in context)
                    {
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            cmdTrySpendGold.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }
        }
    }
}
