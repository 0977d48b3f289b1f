/*
 * Reads the orb stealing probability for a spin index, with fallbacks when the index is not a key.
 */
using System.Linq;
using FenriNo.Settings.Gameplay;

namespace FenriNo.Gameplay.Common.Settings.Ext
{
    public static class ZSmartOrbStealingSettingsExt
    {
        public static float GetProbability(this ZSmartOrbStealingSettings settings, int spinIndex)
        {
            // First() throws when the collection is empty, so at least one entry is required.
            var result = settings.probabilities.First().Value;

            if (settings.probabilities.ContainsKey(spinIndex))
            {
                result = settings.probabilities[spinIndex];
            }
            else
            {
                // For a missing index, anything above the largest key uses that key's value, and
                // anything else uses the smallest key's value. With keys 1, 3 and 5, spin 7 uses
                // 5's value and spin 4 uses 1's.
                var maxIndex = settings.probabilities.Keys.Max();
                if (spinIndex > maxIndex)
                {
                    result = settings.probabilities[maxIndex];
                }
                else
                {
                    var minIndex = settings.probabilities.Keys.Min();
                    result = settings.probabilities[minIndex];
                }
            }
            return result;
        }
    }
}
