/*
 * Serializable command carrying one integer value for the maximum keys limit.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileCmdTryIncreaseMaxKeysLimit : ZProfileCmd
    {
        public int value;

        /// <summary>
        /// Copies value only when toObject is this type. There is no constructor because there is
        /// no dictionary to create.
        /// </summary>
        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTryIncreaseMaxKeysLimit cmdTryIncreaseMaxKeysLimit = toObject as ZProfileCmdTryIncreaseMaxKeysLimit;
            if (cmdTryIncreaseMaxKeysLimit != null)
            {
                cmdTryIncreaseMaxKeysLimit.value = value;
            }
        }
    }
}
