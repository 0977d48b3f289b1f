/*
 * Serializable command asking the profile to add value gold, carrying a source label and a string
 * context dictionary.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTryEarnGold : ZProfileCmd 
    {
        public int value;
        public string source;
        public Dictionary<string, string> context;

        public ZProfileCmdTryEarnGold()
        {
            context = new Dictionary<string, string>();
        }

        /// <summary>
        /// Writes only when toObject is a ZProfileCmdTryEarnGold, and does not call
        /// base.DoCloneMembers. A null or empty source is stored as string.Empty.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTryEarnGold cmdTryEarnGold = toObject as ZProfileCmdTryEarnGold;
            
            if(cmdTryEarnGold != null)
            {
                cmdTryEarnGold.value = value;
                cmdTryEarnGold.source = string.IsNullOrEmpty(source) ? string.Empty : string.Copy(source);
                // The copy gets its own dictionary, so later edits to either context do not reach
                // the other. Empty keys are skipped and null values become empty.
                cmdTryEarnGold.context = (context != null) ? new Dictionary<string, string>() : null;
                if (context != null)
                {
                    foreach (KeyValuePair<string, string> pair in context)
                    {
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            cmdTryEarnGold.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }
        }
    }
}
