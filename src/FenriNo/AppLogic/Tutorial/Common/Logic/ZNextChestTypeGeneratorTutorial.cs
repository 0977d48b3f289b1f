/*
 * Chooses the next chest type from the profile's chest counter: counters 0 to 3 map to four fixed
 * tutorial names, and anything else maps to "wooden".
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Chest.Common.Logic;

namespace FenriNo.AppLogic.Tutorial.Common.Logic
{
    public class ZNextChestTypeGeneratorTutorial : ZINextChestTypeGenerator
    {
        private Func<ZProfileData> _getProfileDataFunc;

        public ZNextChestTypeGeneratorTutorial(Func<ZProfileData> getProfileDataFunc)
        {
            _getProfileDataFunc = getProfileDataFunc;
        }

        private static Dictionary<int, string> _chestTypes = new Dictionary<int, string>
        {
            { 0, "tutorial1" },
            { 1, "tutorial2" },
            { 2, "tutorial3" },
            { 3, "tutorial4" }
        };

        public string Generate()
        {
            // Read on each call, so the result follows the current counter; counter 2 returns
            // "tutorial3".
            ZProfileData profileData = _getProfileDataFunc();

            var quest = profileData.chest.chestCounter;

            if (_chestTypes.ContainsKey(quest))
            {
                return _chestTypes[quest];
            }

            // Negative counters and those above 3 both land here.
            return "wooden";
        }

    }
}
