/*
 * Decides whether the next chest is "gold" or "wooden" from the profile's chest counter and a
 * stored big-chest index. Each call reads the profile through the supplied delegate. It draws a
 * new index when none is set or the counter has reached the old one, and writes that index back
 * into the profile. Repeated calls therefore change shared profile state, while the counter itself
 * is left to other code.
 */
using System;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using JalriNor.Model;

namespace FenriNo.AppLogic.Chest.Common.Logic
{
    public class ZNextChestTypeGeneratorBase : ZINextChestTypeGenerator
    {
        private ZChestGeneralSettings _chestGeneralSettings;
        private Func<ZProfileData> _getProfileDataFunc;

        public ZNextChestTypeGeneratorBase(
            ZChestGeneralSettings chestGeneralSettings,
            Func<ZProfileData> getProfileDataFunc)
        {
            _chestGeneralSettings = chestGeneralSettings;
            _getProfileDataFunc = getProfileDataFunc;
        }

        public string Generate()
        {
            var profileData = _getProfileDataFunc.Invoke();
            // A zero or negative index means none has been drawn yet, so the first one is drawn
            // between 1 and bigChestRate.
            if(profileData.chest.bigChestIndex <= 0)
            {
                profileData.chest.bigChestIndex = ZRandomUtility
                    .Range(1, _chestGeneralSettings.bigChestRate);
            }
            else if (profileData.chest.chestCounter >= profileData.chest.bigChestIndex)
            {
                // Example with bigChestRate 10: counter 15 and index 12 both give block 1, so
                // nextMultiplier is 2 and the index is drawn between 20 and 30. Counter 25 with
                // index 12 gives 2 and 1, so the larger, 2, is used.
                var multiplier = (int)(profileData.chest.chestCounter 
                    / (float)_chestGeneralSettings.bigChestRate);
                var bigChestIndexMultiplier = (int)(profileData.chest.bigChestIndex
                    / (float)_chestGeneralSettings.bigChestRate);
                var nextMultiplier = multiplier == bigChestIndexMultiplier
                    ? multiplier + 1
                    : Math.Max(multiplier, bigChestIndexMultiplier);

                profileData.chest.bigChestIndex = ZRandomUtility
                    .Range(
                        nextMultiplier * _chestGeneralSettings.bigChestRate,
                        (nextMultiplier + 1) * _chestGeneralSettings.bigChestRate);
            }

            // Gold only when the stored index equals the counter plus one, that is, the chest
            // about to be counted.
            var result = profileData.chest.bigChestIndex == (profileData.chest.chestCounter + 1)
                ? "gold"
                : "wooden";
            return result;
        }
    }
}
