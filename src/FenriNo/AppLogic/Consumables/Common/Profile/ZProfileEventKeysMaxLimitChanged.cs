/*
 * Serializable event carrying the old and new maximum keys limit. It derives from ZProfileEvent
 * directly, so its clone copies just these two integers.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileEventKeysMaxLimitChanged : ZProfileEvent
    {
        public int oldValue;
        public int newValue;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventKeysMaxLimitChanged eventCopy = toObject as ZProfileEventKeysMaxLimitChanged;
            if (eventCopy != null)
            {
                eventCopy.oldValue = oldValue;
                eventCopy.newValue = newValue;
            }
        }
    }
}
