/*
 * Holds the orb slots in a list created empty; the container extension methods find slots by their
 * id field.
 */
namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Profile data orb slots container
    /// </summary>
    [Serializable]
    public class ZProfileDataOrbsContainer
    {
        public List<ZProfileDataOrbSlot> slots;

        public ZProfileDataOrbsContainer()
        {
            this.slots = new List<ZProfileDataOrbSlot>();
        }
    }
}
