/*
 * Assembles a leaderboard row for the local player from shared manager instances: identity from
 * the profile manager, level from the progress manager, and power and orb values from the ritual
 * manager. GetInfo reads them fresh on each call and builds a new object every time.
 */
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Uro.Orb;
using FenriNo.Profile;
using JalriNor.Global;
using JalriNor.Skeleton;
using System.Collections.Generic;
using System.Linq;

namespace FenriNo.AppLogic.Leaderboard.Client
{
    public static class ZLeaderboardUtil 
    {
        /// <summary>
        /// Builds the local player's row. It returns null until the profile manager is inited and
        /// has profile data.
        /// </summary>
        public static ZLeaderboardUserInfo GetInfo()
        {
            ZLeaderboardUserInfo result = null;
            // Both checks guard the profile reads below; the progress and ritual managers are read
            // without any readiness check.
            if (ZNewGlob<ZProfileManager>.instance.isInited && ZNewGlob<ZProfileManager>.instance.profileData != null)
            {
                // The orbs list keeps a fixed order (chest, shield, damage), each taken from the
                // first slot whose id matches that orb type; First throws if any of the three
                // slots is absent.
                result = new ZLeaderboardUserInfo
                {
                    userId = ZNewGlob<ZProfileManager>.instance.profileData.id,
                    userName = ZNewGlob<ZProfileManager>.instance.profileData.user.name,
                    userLevel = ZNewGlob<ZProgressManager>.instance.currentLevel,
                    power = ZNewGlob<ZRitualManager>.instance.profileData.GetPower(),
                    orbs = new List<int>
                    {
                        ZNewGlob<ZRitualManager>.instance.profileData.orbsContainer.slots.First(x => x.id == (int)ZEUroOrbType.Chest).orbValue,
                        ZNewGlob<ZRitualManager>.instance.profileData.orbsContainer.slots.First(x => x.id == (int)ZEUroOrbType.Shield).orbValue,
                        ZNewGlob<ZRitualManager>.instance.profileData.orbsContainer.slots.First(x => x.id == (int)ZEUroOrbType.Damage).orbValue
                    }
                };
            }
            return result;
        }
    }
}
