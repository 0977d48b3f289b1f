/*
 * Serializable profile event carrying the number of chest stars added.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Chest.Common.Profile
{
    [Serializable]
    public class ZProfileEventChestStarsAdded : ZProfileEvent
    {
        public int value;
    }
}
