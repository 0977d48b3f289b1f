/*
 * Holds a list of slot ids. Clone builds a new inventory with its own list, so adding or removing
 * ids on the copy leaves the original unchanged.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileDataOrbInventory : System.ICloneable
    {
        public List<int> slotIds;

        public ZProfileDataOrbInventory()
        {
            // The constructor always creates the list, which Clone depends on when it adds to the
            // new instance's slotIds.
            this.slotIds = new List<int>();
        }

        public object Clone()
        {
            ZProfileDataOrbInventory dataInventory = new ZProfileDataOrbInventory();

            // The ids are ints, so copying each one produces a fully independent list in the same
            // order, duplicates included.
            foreach (var iter in this.slotIds)
            {
                dataInventory.slotIds.Add(iter);
            }

            return dataInventory;
        }
    }
}
