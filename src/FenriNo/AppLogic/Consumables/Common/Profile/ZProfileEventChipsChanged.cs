/*
 * Serializable event reporting a chips change. It adds a target object type and the old and new
 * counts to the inherited consumables-changed data.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileEventChipsChanged : ZProfileEventConsumablesChanged
    {
        public string targetObjectType;
        public int oldValue;
        public int newValue;

        /// <summary>
        /// Calls base.DoCloneMembers first so the inherited fields are copied, then the three
        /// fields here. A null or empty targetObjectType becomes string.Empty.
        /// </summary>
        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            base.DoCloneMembers(toObject);
            ZProfileEventChipsChanged eventCopy = toObject as ZProfileEventChipsChanged;
            
            if (eventCopy != null)
            {
                eventCopy.targetObjectType = string.IsNullOrEmpty(targetObjectType) ? string.Empty : string.Copy(targetObjectType);
                eventCopy.oldValue = oldValue;
                eventCopy.newValue = newValue;
            }            
        }
    }
}
