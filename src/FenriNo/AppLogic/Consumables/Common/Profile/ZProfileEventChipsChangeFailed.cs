/*
 * Serializable event reporting that a chips change for one upgradable object key failed, with an
 * error text.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileEventChipsChangeFailed : ZProfileEvent
    {
        public string upgradableObjectKey;
        public string error;

        /// <summary>
        /// Copies both strings into toObject only when it is this type, turning null or empty into
        /// string.Empty.
        /// </summary>
        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventChipsChangeFailed eventCopy = toObject as ZProfileEventChipsChangeFailed;

            if (eventCopy != null)
            {
                eventCopy.upgradableObjectKey = string.IsNullOrEmpty(upgradableObjectKey) ? string.Empty : string.Copy(upgradableObjectKey);
                eventCopy.error = string.IsNullOrEmpty(error) ? string.Empty : string.Copy(error);
            }
        }
    }
}
