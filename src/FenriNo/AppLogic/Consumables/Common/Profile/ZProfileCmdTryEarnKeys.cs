/*
 * Serializable command asking the profile to add value keys, with a source label and a string
 * context dictionary.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTryEarnKeys : ZProfileCmd
    {
        public int value;
        public string source;
        public Dictionary<string, string> context;

        public ZProfileCmdTryEarnKeys()
        {
            context = new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies value, source and context into toObject only if it is this type;
        /// base.DoCloneMembers is not called. A null or empty source becomes string.Empty.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTryEarnKeys cmdTryEarnKeys = toObject as ZProfileCmdTryEarnKeys;

            if (cmdTryEarnKeys != null)
            {
                cmdTryEarnKeys.value = value;
                cmdTryEarnKeys.source = string.IsNullOrEmpty(source) ? string.Empty : string.Copy(source);
                // Null context is kept as null. Otherwise entries are copied into a new
                // dictionary, skipping empty keys and storing null values as empty.
                cmdTryEarnKeys.context = (context != null) ? new Dictionary<string, string>() : null;
                if (context != null)
                {
                    foreach (KeyValuePair<string, string> pair in context)
                    {
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            cmdTryEarnKeys.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }
        }
    }
}
