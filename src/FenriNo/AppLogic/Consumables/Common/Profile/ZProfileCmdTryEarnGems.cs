/*
 * Serializable command asking the profile to add value gems, tagged with a source label and a
 * string context dictionary.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTryEarnGems : ZProfileCmd
    {
        public int value;
        public string source;
        public Dictionary<string, string> context;

        public ZProfileCmdTryEarnGems()
        {
            context = new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies into toObject only when it is a ZProfileCmdTryEarnGems. base.DoCloneMembers is
        /// not called, so only the three fields declared here are handled.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTryEarnGems cmdTryEarnGems = toObject as ZProfileCmdTryEarnGems;

            if (cmdTryEarnGems != null)
            {
                cmdTryEarnGems.value = value;
                cmdTryEarnGems.source = string.IsNullOrEmpty(source) ? string.Empty : string.Copy(source);
                // A null context stays null. Otherwise a fresh dictionary gets every entry with a
                // non-empty key, with null values turned into string.Empty.
                cmdTryEarnGems.context = (context != null) ? new Dictionary<string, string>() : null;
                if (context != null)
                {
                    foreach (KeyValuePair<string, string> pair in context)
                    {
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            cmdTryEarnGems.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }
        }
    }
}
