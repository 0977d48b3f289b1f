/*
 * Builds a profile test bed with the consumables and reward systems and points the profile manager
 * at it. The test then drives ZDhud items by path: it types a gold amount, presses the add button
 * and waits for the profile's gold to change. It also reads and switches the environment list and
 * checks the current environment in ZEnvironmentsConfig.
 */
using System.Linq;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.Tests.Profile;
using JalriNor.Global.Dhud;
using JalriNor.Skeleton;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Dhud
{
    /// <summary>
    /// The debug menu holds every module's items; an item changes what it names.
    /// </summary>
    [Collection("EngineLoop")]
    public class ZDhudTests
    {
        [Fact]
        public void TheConsumablesModuleAddsTheGoldTypedInItsEditField()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward());
                // The debug items act on whatever profile the manager holds, so the bed's profile
                // must be set before the items are used.
                ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.Set(bed.profile);
                ZDhud dhud = ZNewGlob<ZDhud>.instance;
                Assert.Contains(dhud.menuBuilder.items, x => x.path.StartsWith("Profile/Consumables/"));
                Assert.Contains(dhud.menuBuilder.items, x => x.path.StartsWith("Network/"));

                dhud.GetItem("Profile/Consumables/Gold value : ").SetValue("250");
                dhud.GetItem("Profile/Consumables/Add gold").Press();

                // The gold change is not immediate; up to 600 frames run until it shows on the
                // profile, and the field keeps the typed text afterwards.
                Assert.True(EngineLoop.RunUntil(() => bed.profile.consumables.gold == 250, 600));
                Assert.Equal("250", dhud.GetItem("Profile/Consumables/Gold value : ").value);

                // The environments of the shipped config, the current one set from the list.
                var environments = dhud.GetItem("Config/Environments");
                Assert.Equal(new[] { "local", "development", "production" }, environments.options);
                Assert.Equal("local", environments.value);
                environments.SetValue("development");
                Assert.Equal("development", FenriNo.AppLogic.Config.ZEnvironmentsConfig.instance.currentEnvironment);
                // Switches back to "local", the value the test found, so the global config is left
                // as it was.
                environments.SetValue("local");
            }
        }
    }
}
