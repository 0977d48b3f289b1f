/*
 * Serializable power-up change event naming the type and its new count on top of the inherited
 * change data.
 */
using System;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileEventPowerUpChanged : ZProfileEventConsumablesChanged
    {
        public ZGpPowerUpType powerUpType;
        public int newValue;

        /// <summary>
        /// Runs base.DoCloneMembers before copying powerUpType and newValue so the inherited fields
        /// are copied too.
        /// </summary>
        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            base.DoCloneMembers(toObject);
            ZProfileEventPowerUpChanged eventCopy = toObject as ZProfileEventPowerUpChanged;
            
            if (eventCopy != null)
            {
                eventCopy.powerUpType = powerUpType;
                eventCopy.newValue = newValue;
            }            
        }
    }
}
