/*
 * Serializable keys change event that adds the last key use time to the inherited change data. The
 * clone copies this time after base.DoCloneMembers.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileEventKeysChanged : ZProfileEventConsumablesChanged
    {
        public DateTime keyUsedLastTime;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            base.DoCloneMembers(toObject);
            ZProfileEventKeysChanged eventCopy = toObject as ZProfileEventKeysChanged;
            if(eventCopy != null)
            {
                eventCopy.keyUsedLastTime = keyUsedLastTime;
            }
        }
    }
}
