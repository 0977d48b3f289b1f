/*
 * Serializable profile event reporting the chest stars changing from an old value to a new one.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileEventChestStarsSet : ZProfileEvent
    {
        public int oldValue;
        public int newValue;
    }
}
