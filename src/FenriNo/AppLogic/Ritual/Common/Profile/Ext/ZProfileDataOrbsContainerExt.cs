/*
 * Reads and changes the orb slots of a container. AddSlot and AddSlots append slots with id set to
 * the current count, so ids match list positions as long as slots are only appended. GetOrbValue
 * and GetSlot find slots by id, while GetUnlockedSlotWithMinOrb returns a list position.
 */
namespace FenriNo.AppLogic.Ritual.Common.Profile.Ext
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Profile data orbs container extension methods
    /// </summary>
    public static class ZProfileDataOrbsContainerExt
    {
        #region extension methods

        /// <summary>
        /// An empty container sums to 0, and locked slots are counted too.
        /// </summary>
        public static int Sum(this ZProfileDataOrbsContainer container)
        {
            var sum = 0;

            for (var i = 0; i < container.slots.Count; i++)
            {
                sum = sum + container.slots[i].orbValue;
            }

            return sum;
        }

        public static int GetOrbValue(this ZProfileDataOrbsContainer container, int slotId)
        {
            // Find returns null when no slot has this id, so the id must exist or reading orbValue
            // throws.
            return container.slots.Find(x => x.id == slotId).orbValue;
        }

        public static ZProfileDataOrbSlot GetSlot(this ZProfileDataOrbsContainer container, int slotId)
        {
            return container.slots.Find(x => x.id == slotId);
        }

        public static ZProfileDataOrbSlot AddSlot(this ZProfileDataOrbsContainer container, int orbValue = 0)
        {
            // Using the count as the id gives ids 0, 1, 2, ... in order of addition.
            var id = container.slots.Count;

            var slot = new ZProfileDataOrbSlot()
            {
                id = id,
                locked = false,
                orbValue = orbValue
            };

            container.slots.Add(slot);

            return slot;
        }

        public static List<int> GetEmptySlots(this ZProfileDataOrbsContainer container, List<int> totemSlots)
        {
            var emptySlots = new List<int>();

            // First choice is unlocked slots with no orb (value 0 or below) that are not in
            // totemSlots. Example: slot 0 empty, slot 1 empty but a totem slot, and slot 2 holding
            // 3 give [0].
            emptySlots.AddRange(container.slots.Where(x => false == x.locked && x.orbValue <= 0 && false == totemSlots.Contains(x.id)).Select(y => y.id));

            if (emptySlots.Count == 0)
            {
                // Totem slots are allowed only when the first pass finds nothing; in the example
                // with slot 0 filled, the result is [1]. The result can still be empty.
                emptySlots.AddRange(container.slots.Where(x => false == x.locked && false == (x.orbValue > 0)).Select(y => y.id));
            }

            return emptySlots;
        }

        public static int GetUnlockedSlotWithMinOrb(this ZProfileDataOrbsContainer container)
        {
            // Falls back to slot 2 when no slot is unlocked. Ties pick the later
            // index because of >=.
            var cur = int.MaxValue;
            var a = 2;
            for (int i = 0; i<container.slots.Count; i++)
            {
                if(cur >= container.slots[i].orbValue && !container.slots[i].locked)
                {
                    cur = container.slots[i].orbValue;
                    // Stores the list position, not the slot's id field.
                    a = i;
                }

            }
            return a;
        }

        public static void AddSlots(this ZProfileDataOrbsContainer container, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // locked defaults to false, and a count of zero or less adds nothing.
                container.slots.Add(new ZProfileDataOrbSlot()
                {
                    id = container.slots.Count,
                    orbValue = 0
                });
            }
        }
        #endregion
    }
}
