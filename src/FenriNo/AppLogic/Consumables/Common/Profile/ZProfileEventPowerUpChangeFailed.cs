/*
 * Serializable event reporting a failed change to one power-up type, with an error text.
 */
using System;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileEventPowerUpChangeFailed : ZProfileEvent
    {
        public ZGpPowerUpType powerUpType;
        public string error;

        /// <summary>
        /// Copies the type as it is and the error with null or empty turned into string.Empty, only
        /// when toObject is this type.
        /// </summary>
        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventPowerUpChangeFailed eventCopy = toObject as ZProfileEventPowerUpChangeFailed;
            
            if (eventCopy != null)
            {
                eventCopy.powerUpType = powerUpType;
                eventCopy.error = string.IsNullOrEmpty(error) ? string.Empty : string.Copy(error);
            }
        }
    }
}
