/*
 * Computes a ritual's orb total and melting timing from its profile data. GetResult adds up the
 * orb values of the ritual's slot ids in a container. CompleteRitual uses that sum, moves it into
 * the first listed slot and clears the start time. GetMeltingProgress and GetMeltingLeftTime share
 * one elapsed-time formula and compare it with the settings' duration: start to now (or to the
 * interruption time), plus the summed reductions, minus the pause time.
 */
namespace FenriNo.AppLogic.Ritual.Common.Profile.Ext
{
    using System.Linq;
    using AppLogic.Ritual.Common.Settings;
    using System;
    /// <summary>
    /// Profile data ritual extension methods
    /// </summary>
    public static class ZProfileDataRitualExt
    {
        #region extension methods

        /// <summary>
        /// Each id is looked up through GetOrbValue, so every id in slotIds must exist in the
        /// container. An empty list gives 0, and a repeated id is counted again.
        /// </summary>
        public static int GetResult(this ZProfileDataRitual ritual, ZProfileDataOrbsContainer container)
        {
            var sum = 0;

            for (var i = 0; i < ritual.slotIds.Count; i++)
            {
                sum = sum + container.GetOrbValue(ritual.slotIds[i]);
            }

            return sum;
        }

        /// <summary>
        /// The sum is taken before the loop zeroes the slots; doing it afterwards would return 0.
        /// Example: slots 3 and 5 holding 4 and 6 give 10, both are zeroed, and slot 3 then holds
        /// 10. slotIds must be non-empty because slotIds[0] is read. State is not changed here.
        /// </summary>
        public static int CompleteRitual(this ZProfileDataRitual ritual, ZProfileDataOrbsContainer container)
        {
            var resultInspiration = ritual.GetResult(container);

            for (int i = 0; i < ritual.slotIds.Count; i++)
            {
                container.GetSlot(ritual.slotIds[i]).orbValue = 0;
            }

            container.GetSlot(ritual.slotIds[0]).orbValue = resultInspiration;

            ritual.ritualStartTime = DateTime.MinValue;

            return resultInspiration;
        }

        public static float GetMeltingProgress(this ZProfileDataRitual ritual,
            DateTime currentTime,
            ZRitualSettings ritualSettings)
        {
            var result = 0.0f;

            switch (ritual.state)
            {
                case ZProfileDataRitual.State.Executing:
                    if (null != ritualSettings)
                    {
                        // Reductions count as extra elapsed time. Example: duration 10 min,
                        // started 7 min ago, 2 min of reductions and 1 min paused give 8 min
                        // elapsed and progress 0.8. The result is capped at 1.
                        var reduceTimeSpan = ritual.reduceList.Sum(x => x.value.Ticks);
                        var ritualStartTime = ritual.ritualStartTime;
                        var diffTime = currentTime - ritualStartTime + TimeSpan.FromTicks(reduceTimeSpan) - ritual.pauseTime;

                        // A duration of zero ticks or less yields a fixed 0.5 instead of dividing
                        // by zero.
                        result = ritualSettings.duration.Ticks > 0
                            ? Math.Min(diffTime.Ticks/(float) ritualSettings.duration.Ticks, 1f)
                            : 0.5f;
                    }
                    break;
                case ZProfileDataRitual.State.Interrupted:
                case ZProfileDataRitual.State.ReadyToContinue:
                    if (null != ritualSettings)
                    {
                        var reduceTimeSpan = ritual.reduceList.Sum(x => x.value.Ticks);
                        var ritualStartTime = ritual.ritualStartTime;
                        // Interrupted and ready-to-continue rituals measure only up to
                        // interruptedTime, so their progress stays frozen while currentTime
                        // advances.
                        var diffTime = ritual.interruptedTime - ritualStartTime + TimeSpan.FromTicks(reduceTimeSpan) - ritual.pauseTime;
                        result = ritualSettings.duration.Ticks > 0
                            ? Math.Min(diffTime.Ticks/(float) ritualSettings.duration.Ticks, 1f)
                            : 0.5f;
                    }
                    break;
            }

            return result;
        }

        public static TimeSpan GetMeltingLeftTime(this ZProfileDataRitual ritual,
            DateTime currentTime,
            ZRitualSettings ritualSettings)
        {
            var result = TimeSpan.Zero;

            switch (ritual.state)
            {
                case ZProfileDataRitual.State.Executing:
                    if (null != ritualSettings)
                    {
                        var reduceTimeSpan = ritual.reduceList.Sum(x => x.value.Ticks);
                        var ritualStartTime = ritual.ritualStartTime;
                        var diffTime = currentTime - ritualStartTime + TimeSpan.FromTicks(reduceTimeSpan) - ritual.pauseTime;

                        // This is not clamped, so the result goes negative once elapsed time
                        // passes the duration. With the numbers above, 10 min minus 8 min leaves 2
                        // min.
                        result = ritualSettings.duration - diffTime;
                    }
                    break;
                case ZProfileDataRitual.State.Interrupted:
                case ZProfileDataRitual.State.ReadyToContinue:
                    if (null != ritualSettings)
                    {
                        var reduceTimeSpan = ritual.reduceList.Sum(x => x.value.Ticks);
                        var ritualStartTime = ritual.ritualStartTime;
                        var diffTime = ritual.interruptedTime - ritualStartTime + TimeSpan.FromTicks(reduceTimeSpan) - ritual.pauseTime;
                        result = ritualSettings.duration - diffTime;
                    }
                    break;
                // Before starting, the full configured duration remains. Empty, Completed and
                // Cancelled states, or null settings, leave TimeSpan.Zero.
                case ZProfileDataRitual.State.ReadyToStart:
                    if (null != ritualSettings)
                    {
                        result = ritualSettings.duration;
                    }
                    break;
            }

            return result;
        }
        #endregion
    }
}
