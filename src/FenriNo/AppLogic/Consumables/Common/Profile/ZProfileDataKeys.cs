/*
 * Serializable key state: current count, maximum, and when a key was last used. Clone copies all
 * three fields into a new object.
 */
using System;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileDataKeys : ICloneable
    {
        public int value;
        public int maxValue;
        public DateTime keyUsedLastTime;

        public object Clone()
        {
            ZProfileDataKeys copy = new ZProfileDataKeys();
            copy.value = value;
            copy.maxValue = maxValue;
            copy.keyUsedLastTime = keyUsedLastTime;

            return copy;
        }
    }
}
