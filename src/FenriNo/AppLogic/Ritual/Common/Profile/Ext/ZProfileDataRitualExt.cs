/*
 * Extension methods that compute a ritual's orb totals and its melting time. GetResult and
 * CompleteRitual work on a container passed in and look slots up by the ritual's slot ids.
 * GetPower and GetTotalRitualOrb read the ritual's own orbsContainer instead. The melting methods
 * measure elapsed time from ritualStartTime, add every reduction in reduceList, subtract
 * pauseTime, and compare the result with the settings' duration. For interrupted or
 * ready-to-continue rituals the clock stops at interruptedTime.
 */
using System;
using System.Linq;

using FenriNo.AppLogic.Ritual.Common.Settings;

namespace FenriNo.AppLogic.Ritual.Common.Profile.Ext
{
public static class ZProfileDataRitualExt
{
    public static int GetResult(this ZProfileDataRitual ritual, ZProfileDataOrbsContainer container)
    {
        int result = 0;
        for (int i = 0; i < ritual.slotIds.Count; ++i) {
            result += container.GetOrbValue(ritual.slotIds[i]);
        }

        return result;
    }


    /// <summary>
    /// The sum is taken first, then every ritual slot is zeroed, and then the first listed slot
    /// receives the total, so the orbs merge into it: values 2, 3, 4 become 9, 0, 0. Needs at least
    /// one slot id, and an id missing from the container throws.
    /// </summary>
    public static int CompleteRitual(this ZProfileDataRitual ritual, ZProfileDataOrbsContainer container)
    {
        int value = ritual.GetResult(container);
        for (int i = 0; i < ritual.slotIds.Count; ++i) {
            container.GetSlot(ritual.slotIds[i]).orbValue = 0;
        }

        container.GetSlot(ritual.slotIds[0]).orbValue = value;

        // Resetting the start time to DateTime.MinValue marks that no melting is running.
        ritual.ritualStartTime = DateTime.MinValue;
        return value;
    }


    public static float GetMeltingProgress(this ZProfileDataRitual ritual,
                                           DateTime currentTime,
                                           ZRitualSettings ritualSettings)
    {
        float result = 0f;
        switch (ritual.state) {
            case ZProfileDataRitual.State.Executing:
            {
                if (ritualSettings != null) {
                    // Example: a 10 min duration, started 4 min ago, with 2 min of reductions and
                    // 1 min paused, gives 5 min passed and progress 0.5. Nothing clamps the value
                    // below zero, and a non-positive duration reports 0.5.
                    long delay = ritual.reduceList.Sum(x => x.value.Ticks);
                    var passedTime = currentTime - ritual.ritualStartTime + TimeSpan.FromTicks(delay) - ritual.pauseTime;

                    result = ritualSettings.duration.Ticks > 0
                                ? ( float ) Math.Min(( float ) passedTime.Ticks /
                                                     ( float ) ritualSettings.duration.Ticks, 1f)
                                : 0.5f;
                }

                break;
            }
            case ZProfileDataRitual.State.Interrupted:
            case ZProfileDataRitual.State.ReadyToContinue:
            {
                if (ritualSettings != null) {
                    long delay = ritual.reduceList.Sum(x => x.value.Ticks);
                    var passedTime =
                            ritual.interruptedTime - ritual.ritualStartTime + TimeSpan.FromTicks(delay) -
                            ritual.pauseTime;

                    // The 0.99 cap means a stopped ritual never reads as finished.
                    result = ritualSettings.duration.Ticks > 0
                                ? ( float ) Math.Min(( float ) passedTime.Ticks /
                                                     ( float ) ritualSettings.duration.Ticks, 0.99f)
                                : 0.5f;
                }

                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Any state not listed below returns zero.
    /// </summary>
    public static TimeSpan GetMeltingLeftTime(this ZProfileDataRitual ritual,
                                              DateTime currentTime,
                                              ZRitualSettings ritualSettings)
    {
        var result = TimeSpan.Zero;
        switch (ritual.state) {
            case ZProfileDataRitual.State.Executing:
            {
                if (ritualSettings != null) {
                    long delay = ritual.reduceList.Sum(x => x.value.Ticks);
                    var passedTime = currentTime - ritual.ritualStartTime + TimeSpan.FromTicks(delay) - ritual.pauseTime;

                    // This goes negative once the passed time exceeds the duration.
                    result = ritualSettings.duration - passedTime;
                }

                break;
            }
            case ZProfileDataRitual.State.Interrupted:
            case ZProfileDataRitual.State.ReadyToContinue:
            {
                if (ritualSettings != null) {
                    long delay = ritual.reduceList.Sum(x => x.value.Ticks);
                    var passedTime =
                            ritual.interruptedTime - ritual.ritualStartTime + TimeSpan.FromTicks(delay) -
                            ritual.pauseTime;

                    result = ritualSettings.duration - passedTime;
                    // Less than two seconds left, negative included, is reported as a full minute.
                    if (result.TotalSeconds < 2.0) {
                        result = TimeSpan.FromMinutes(1.0);
                    }
                }

                break;
            }
            case ZProfileDataRitual.State.ReadyToStart:
            {
                if (ritualSettings != null) {
                    result = ritualSettings.duration;
                }

                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Sums the ritual's own slots whose id appears in _swardSlots; slots with any other id are
    /// ignored.
    /// </summary>
    public static int GetPower(this ZProfileDataRitual ritual)
    {
        int result = 0;
        Array.ForEach(ritual.orbsContainer.slots.Where(x => _swardSlots.Any(y => y == x.id)).ToArray(),
                      ( slot ) => { result += slot.orbValue; });

        return result;
    }

    /// <summary>
    /// Unlike GetResult, this walks the ritual's own container and counts each matching slot once.
    /// A slot id listed twice in slotIds adds its value once here but twice in GetResult.
    /// </summary>
    public static int GetTotalRitualOrb(this ZProfileDataRitual ritual)
    {
        int result = 0;
        Array.ForEach(ritual.orbsContainer.slots.Where(x => ritual.slotIds.Contains(x.id)).ToArray(),
                      ( slot ) => { result += slot.orbValue; });

        return result;
    }

    /// <summary>
    /// These are the fixed slot ids whose orb values GetPower adds up.
    /// </summary>
    private static int[] _swardSlots = { 2, 3, 4 };
}
}
