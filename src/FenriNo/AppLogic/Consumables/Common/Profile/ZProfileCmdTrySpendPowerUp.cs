/*
 * Serializable command asking the profile to take count power-ups of one ZGpPowerUpType, naming a
 * destination and a string context dictionary.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTrySpendPowerUp : ZProfileCmd
    {
        public ZGpPowerUpType powerUpType;
        public int count;
        public string destination;
        public Dictionary<string, string> context;

        public ZProfileCmdTrySpendPowerUp()
        {
            context = new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies the type and count directly and the destination as a new string, only when
        /// toObject is this type. base.DoCloneMembers is not called.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTrySpendPowerUp cmdTrySpendPowerUp = toObject as ZProfileCmdTrySpendPowerUp;

            if (cmdTrySpendPowerUp != null)
            {
                cmdTrySpendPowerUp.powerUpType = powerUpType;
                cmdTrySpendPowerUp.count = count;
                cmdTrySpendPowerUp.destination = string.IsNullOrEmpty(destination) ? string.Empty : string.Copy(destination);
                // Null context stays null. Otherwise each entry with a non-empty key goes into a
                // new dictionary and null values become string.Empty, so {"m":"1","":"2"} copies
                // as {"m":"1"}.
                cmdTrySpendPowerUp.context = (context != null) ? new Dictionary<string, string>() : null;
                if (context != null)
                {
                    foreach (KeyValuePair<string, string> pair in context)
                    {
                        if (!string.IsNullOrEmpty(pair.Key))
                        {
                            cmdTrySpendPowerUp.context[string.Copy(pair.Key)] = string.IsNullOrEmpty(pair.Value) ? string.Empty : string.Copy(pair.Value);
                        }
                    }
                }
            }
        }
    }
}
