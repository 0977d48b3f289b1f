/*
 * Serializable command asking the profile to take value keys, naming a destination and a string
 * context dictionary.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTrySpendKeys : ZProfileCmd
    {
        public int value;
        public string destination;
        public Dictionary<string, string> context;

        public ZProfileCmdTrySpendKeys()
        {
            context = new Dictionary<string, string>();
        }

        /// <summary>
        /// Fills toObject only when it is a ZProfileCmdTrySpendKeys; base.DoCloneMembers is not
        /// called. A null or empty destination is stored as string.Empty.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTrySpendKeys cmdTrySpendKeys = toObject as ZProfileCmdTrySpendKeys;

            if(cmdTrySpendKeys != null)
            {
                cmdTrySpendKeys.value = value;
                cmdTrySpendKeys.destination = string.IsNullOrEmpty(destination) ? string.Empty : string.Copy(destination);
                // A null context is copied as null. Otherwise a new dictionary gets entries with
                // non-empty keys, with null values replaced by empty strings.
                cmdTrySpendKeys.context = (context != null) ? new Dictionary<string, string>() : null;
                if (context != null)
                {
                    foreach (KeyValuePair<string, string> pair in context)
                    {
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            cmdTrySpendKeys.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }
        }
    }
}
