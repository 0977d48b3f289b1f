/*
 * Serializable command asking the profile to add count chips for one upgradable object key, with a
 * source label and a free-form string context.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTryEarnChips : ZProfileCmd
    {
        public string upgradableObjectKey;
        public int count;
        public string source;
        public Dictionary<string, string> context;

        public ZProfileCmdTryEarnChips()
        {
            context = new Dictionary<string, string>();
        }

        /// <summary>
        /// Fills toObject with a copy that shares no strings or dictionary with this one. If
        /// toObject is null or another command type, nothing is written, and base.DoCloneMembers is
        /// not called.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTryEarnChips cmdTryEarnChips = toObject as ZProfileCmdTryEarnChips;

            if (cmdTryEarnChips != null)
            {
                cmdTryEarnChips.upgradableObjectKey = string.IsNullOrEmpty(upgradableObjectKey) ? string.Empty : string.Copy(upgradableObjectKey);
                cmdTryEarnChips.count = count;
                cmdTryEarnChips.source = string.IsNullOrEmpty(source) ? string.Empty : string.Copy(source);
                // Null or empty strings become string.Empty in the copy, and a null context stays
                // null. Entries with an empty key are dropped and null values become empty, so
                // {"lvl":"3","":"x","tag":null} copies as {"lvl":"3","tag":""}.
                cmdTryEarnChips.context = (context != null) ? new Dictionary<string, string>() : null;
                if (context != null)
                {
                    foreach (KeyValuePair<string, string> pair in context)
                    {
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            cmdTryEarnChips.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }
        }
    }
}
