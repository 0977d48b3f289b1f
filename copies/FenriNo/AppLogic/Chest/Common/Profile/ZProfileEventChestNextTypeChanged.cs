/*
 * Serializable profile event reporting the chest type chosen as the next one.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileEventChestNextTypeChanged : ZProfileEvent
    {
        public string chestType;
    }
}
