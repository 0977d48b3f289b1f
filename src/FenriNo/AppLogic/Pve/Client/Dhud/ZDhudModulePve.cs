/*
 * Registers two debug actions under the "Pve/" menu path. Each reads the PVE manager's profile
 * when clicked and publishes one command: one completes the highest-numbered level in
 * levelsProgress, the other completes every level of the current location.
 */
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.Common.Messaging;
using JalriNor.Global.Dhud;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Pve.Client.Dhud
{
    /// <summary>
    /// Debug menu buttons that publish PVE profile commands on the "appLogic" bus.
    /// </summary>
    public class ZDhudModulePve : ZDhudModule
    {
        protected override void DoSetup()
        {
            menuBuilder.AddButton("Pve/complete last level", null, a =>
            {
                // Keys.Max() takes the largest recorded level number, not the last played one, and
                // throws if levelsProgress is empty.
                var command = new ZProfileCmdPveCompleteCurrentLevel
                {
                    pveLevelNo = ZNewGlob<ZPveManager>.instance.profileData.levelsProgress.Keys.Max()
                };
                ZCommandBus.GetBus("appLogic").Publish(command);
            });

            menuBuilder.AddButton("Pve/all levels in location", null, a =>
            {
                var command = new ZProfileCmdPveCompleteLocationsLevels
                {
                    locationId = ZNewGlob<ZPveManager>.instance.profileData.currentLocationId
                };
                ZCommandBus.GetBus("appLogic").Publish(command);
            });
        }
    }
}
