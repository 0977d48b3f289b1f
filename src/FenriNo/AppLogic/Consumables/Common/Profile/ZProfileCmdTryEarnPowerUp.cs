/*
 * Serializable command asking the profile to add count power-ups of one ZGpPowerUpType, with a
 * source label and a string context dictionary.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTryEarnPowerUp : ZProfileCmd
    {
        public ZGpPowerUpType powerUpType;
        public int count;
        public string source;
        public Dictionary<string, string> context;

        public ZProfileCmdTryEarnPowerUp()
        {
            context = new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies the type and count as they are and the strings as new instances, only when
        /// toObject is a ZProfileCmdTryEarnPowerUp. base.DoCloneMembers is not called.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTryEarnPowerUp cmdTryEarnPowerUp = toObject as ZProfileCmdTryEarnPowerUp;

            if (cmdTryEarnPowerUp != null)
            {
                cmdTryEarnPowerUp.powerUpType = powerUpType;
                cmdTryEarnPowerUp.count = count;
                cmdTryEarnPowerUp.source = string.IsNullOrEmpty(source) ? string.Empty : string.Copy(source);
                // Null context stays null. Otherwise each entry with a non-empty key goes into a
                // new dictionary and null values become string.Empty, e.g. {"a":null,"":"b"}
                // copies as {"a":""}.
                cmdTryEarnPowerUp.context = (context != null) ? new Dictionary<string, string>() : null;
                if (context != null)
                {
                    foreach (KeyValuePair<string, string> pair in context)
                    {
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            cmdTryEarnPowerUp.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }
        }
    }
}
