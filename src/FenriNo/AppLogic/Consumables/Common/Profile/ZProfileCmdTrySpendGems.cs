/*
 * Serializable command asking the profile to take value gems, naming a destination and a string
 * context dictionary.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTrySpendGems : ZProfileCmd
    {
        public int value;
        public string destination;
        public Dictionary<string, string> context;

        public ZProfileCmdTrySpendGems()
        {
            context = new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies into toObject only if it is a ZProfileCmdTrySpendGems, without calling
        /// base.DoCloneMembers. A null or empty destination becomes string.Empty.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTrySpendGems cmdTrySpendGems = toObject as ZProfileCmdTrySpendGems;

            if(cmdTrySpendGems != null)
            {
                cmdTrySpendGems.value = value;
                cmdTrySpendGems.destination = string.IsNullOrEmpty(destination) ? string.Empty : string.Copy(destination);
                // Null context stays null. Otherwise a new dictionary receives each entry with a
                // non-empty key, with null values stored as string.Empty.
                cmdTrySpendGems.context = (context != null) ? new Dictionary<string, string>() : null;
                if (context != null)
                {
                    foreach (KeyValuePair<string, string> pair in context)
                    {
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            cmdTrySpendGems.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }            
        }
    }
}
