/*
 * Global singleton that owns the profile system holder. Setup builds a network-backed data
 * provider, wires a holder to the "appLogic" event and command buses, registers a fixed set of
 * profile systems and begins the holder. Cleanup reverses this: it ends the holder, cleans it up,
 * and then cleans up the provider. Setup must run before Cleanup, because holder and _provider are
 * null until Setup assigns them.
 */
using FenriNo.AppLogic.Analytics.Server.Profile;
using FenriNo.AppLogic.Profile.Client;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Common.Messaging;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Mission.Server.Profile;
using FenriNo.AppLogic.Defence.Server.Profile;
using FenriNo.AppLogic.Pvp.Server.Profile;
using FenriNo.AppLogic.League.Server.Profile;
using FenriNo.AppLogic.Progress.Server.Profile;
using FenriNo.AppLogic.Dungeon.Server.Profile;
using FenriNo.AppLogic.Ritual.Server.Profile;
using FenriNo.AppLogic.Upgrade.Server.Profile;
using FenriNo.AppLogic.Chest.Server.Profile;
using FenriNo.AppLogic.Offer.Server.Profile;
using FenriNo.AppLogic.Tutorial.Server.Profile;
using FenriNo.AppLogic.Pve.Server.Profile;
using FenriNo.AppLogic.User.Server.Profile;
using FenriNo.AppLogic.Shield.Server.Profile;
using ZProfileSystemProgress = FenriNo.AppLogic.Progress.Server.Profile.ZProfileSystemProgress;

namespace FenriNo.Common.Handlers
{
    public class ZProfileHandler : ZNewGlob<ZProfileHandler>
    {
        private ZProfileDataProvider<ZProfileData> _provider;

        public ZProfileSystemHolder<ZProfileData> holder { get; private set; }

        public void Setup(ZProfileData profileData)
        {
            // Each Setup call creates a new provider and holder and replaces the references to the
            // old ones.
            _provider = new ZNetworkProfileDataProvider();

            //Profile Systems
            holder = new ZProfileSystemHolder<ZProfileData>(_provider);
            // The data passed in is the starting profile state. Each system receives the holder's
            // buses, which are looked up by name, so other code using "appLogic" shares the same
            // bus instances.
            holder.Setup(profileData, ZEventBus.GetBus("appLogic"), ZCommandBus.GetBus("appLogic"),
                new ZProfileSystemAnalytics(),
                new ZProfileSystemConsumables(),
                new ZProfileSystemReward(),
                new ZProfileSystemMission(),
                new ZProfileSystemDefence(),
                new ZProfileSystemPvp(),
                new ZProfileSystemShield(),
                new ZProfileSystemProgress(),
                new ZProfileSystemDungeon(),
                new ZProfileSystemRitual(),
                new ZProfileSystemUpgrades(),
                new ZProfileSystemChest(),
                new ZProfileSystemOffer(),
                new ZProfileSystemTutorial(),
                new ZProfileSystemPve(),
                new ZProfileSystemUser(),
                new ZProfileSystemLeague()
            );
            // Begin comes only after every system is registered.
            holder.Begin();
        }

        public void Cleanup()
        {
            // The holder ends and cleans up before its provider, because the holder was built on
            // that provider.
            holder.End();
            holder.Cleanup();
            _provider.Cleanup();
        }
    }
}
