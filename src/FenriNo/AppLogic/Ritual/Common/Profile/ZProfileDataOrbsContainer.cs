/*
 * A list of orb slots. Clone deep-copies the list by cloning every slot, so changing a slot in the
 * copy does not alter the original container.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileDataOrbsContainer : System.ICloneable
    {
        public List<ZProfileDataOrbSlot> slots;

        public ZProfileDataOrbsContainer()
        {
            // The list is created here, which Clone relies on when it appends to the new
            // container.
            this.slots = new List<ZProfileDataOrbSlot>();
        }

        public object Clone()
        {
            ZProfileDataOrbsContainer dataOrbsContainer = new ZProfileDataOrbsContainer();

            foreach (var iter in this.slots)
            {
                // Null entries stay null in the copy, so slot positions and the list length are
                // preserved.
                dataOrbsContainer.slots.Add(iter != null ? iter.Clone() as ZProfileDataOrbSlot : null);
            }

            return dataOrbsContainer;
        }
    }
}
