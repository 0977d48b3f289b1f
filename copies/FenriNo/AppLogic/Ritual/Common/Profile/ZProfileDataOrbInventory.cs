/*
 * Holds a list of slot ids, created empty so callers can add to it without a null check.
 */
namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Profile data orb inventory
    /// </summary>
    [Serializable]
    public class ZProfileDataOrbInventory
    {
        public List<int> slotIds;

        public ZProfileDataOrbInventory()
        {
            this.slotIds = new List<int>();
        }
    }
}
