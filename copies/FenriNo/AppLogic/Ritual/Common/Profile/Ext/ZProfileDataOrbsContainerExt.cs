/*
 * Extension methods that read and change an orb container's slot list: they sum orb values, look
 * slots up by id, append slots, and pick slots to fill or to take orbs from. Appended slots get
 * the current list count as their id. Lookups by id search the whole list, but
 * GetUnlockedSlotWithMinOrb returns a list index. The two agree only while each slot's id equals
 * its position, which AddSlot and AddSlots keep for the slots they append.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenriNo.AppLogic.Ritual.Common.Profile.Ext
{
public static class ZProfileDataOrbsContainerExt
{
    public static int Sum(this ZProfileDataOrbsContainer container)
    {
        int result = 0;

        for (int i = 0; i < container.slots.Count; ++i) {
            result += container.slots[i].orbValue;
        }

        return result;
    }

    /// <summary>
    /// Find gives null when no slot has this id, because the slot type is a class (the ritual code
    /// assigns to fields of returned slots). A missing id therefore throws here instead of
    /// returning zero.
    /// </summary>
    public static int GetOrbValue(this ZProfileDataOrbsContainer container, int slotId)
    {
        return container.slots.Find(( ZProfileDataOrbSlot x ) => x.id == slotId)
                             .orbValue;
    }

    public static ZProfileDataOrbSlot GetSlot(this ZProfileDataOrbsContainer container, int slotId)
    {
        return container.slots.Find(( ZProfileDataOrbSlot x ) => x.id == slotId);
    }

    public static ZProfileDataOrbSlot AddSlot(this ZProfileDataOrbsContainer container, int orbValue = 0)
    {
        int id = container.slots.Count;
        ZProfileDataOrbSlot slot = new ZProfileDataOrbSlot { id = id, locked = false, orbValue = orbValue };
        container.slots.Add(slot);
        return slot;
    }

    /// <summary>
    /// The first pass wants unlocked slots with no positive orb value that are not totem slots. The
    /// second pass runs only if the first finds none, and its filter is the same apart from the
    /// totem check, so totem slots become eligible only as a last resort.
    /// </summary>
    public static List< int > GetEmptySlots(this ZProfileDataOrbsContainer container, List< int > totemSlots)
    {
        List< int > emptySlots = new List< int >();
        emptySlots.AddRange(container.slots.Where(( ZProfileDataOrbSlot x ) => !x.locked && x.orbValue <= 0 &&
                                                      !totemSlots.Contains(x.id))
                                     .Select(( ZProfileDataOrbSlot y ) => y.id));

        if (emptySlots.Count == 0) {
            emptySlots.AddRange(container.slots.Where(( ZProfileDataOrbSlot x ) => !x.locked && !(x.orbValue > 0))
                                         .Select(( ZProfileDataOrbSlot y ) => y.id));
        }

        return emptySlots;
    }

    public static int GetUnlockedSlotWithMinOrb(this ZProfileDataOrbsContainer container)
    {
        // Needs at least three slots. Index 2 is returned when no slot is unlocked. The >= test
        // lets later slots win ties: unlocked values 5, 3, 3 give index 2.
        int minOrbValue = container.slots[2].orbValue;
        int minOrbSlot = 2;
        bool foundUnlocked = false;
        for (int i = 0; i < container.slots.Count; ++i) {
            if ((!foundUnlocked || minOrbValue >= container.slots[i].orbValue) &&
                !container.slots[i].locked) {
                minOrbValue = container.slots[i].orbValue;
                minOrbSlot = i;
                foundUnlocked = true;
            }
        }

        return minOrbSlot;
    }

    public static void AddSlots(this ZProfileDataOrbsContainer container, int count)
    {
        for (int i = 0; i < count; ++i) {
            container.slots.Add(new ZProfileDataOrbSlot { id = container.slots.Count, orbValue = 0 });
        }
    }
}
}
