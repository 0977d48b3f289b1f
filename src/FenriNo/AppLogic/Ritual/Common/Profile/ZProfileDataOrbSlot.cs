/*
 * One orb slot, holding an id, an orb value and a locked flag. Clone returns a new slot with all
 * three fields copied; since they are value types, the copy shares nothing with the original.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileDataOrbSlot : System.ICloneable
    {
        public int id;

        public int orbValue;

        public bool locked;

        public object Clone()
        {
            ZProfileDataOrbSlot dataOrbSlot = new ZProfileDataOrbSlot();

            dataOrbSlot.id = this.id;
            dataOrbSlot.locked = this.locked;
            dataOrbSlot.orbValue = this.orbValue;

            return dataOrbSlot;
        }
    }
}
