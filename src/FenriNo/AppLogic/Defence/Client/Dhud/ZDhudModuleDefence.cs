/*
 * Adds four debug menu buttons under "Profile/Defence/". Each button builds one defence map
 * settings object with a fresh id and schedules a ZJobDefenceMapAdd job for it. Sealed maps carry
 * only a rarity and an id. Unsealed maps also get a random starting durability, room id "room_1"
 * and skin 0. The button labels call rarity 2 "rare" and rarity 1 "common".
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.Settings.Core;
using JalriNor.Global.Dhud;
using JalriNor.Model;

namespace FenriNo.AppLogic.Defence.Client.Dhud
{
    public class ZDhudModuleDefence : ZDhudModule
    {
        /// <summary>
        /// The buttons are only registered here. Each lambda ignores its context argument and runs
        /// when its button is pressed.
        /// </summary>
        protected override void DoSetup()
        {
            menuBuilder.AddButton("Profile/Defence/Add sealed rare map", null, (context) =>
            {
                // Guid "N" format gives 32 hex digits without hyphens, so each press adds a map
                // with a new id.
                var mapSettings = new ZDefenceMapSealedSettings
                {
                    rarity = 2,
                    id = Guid.NewGuid().ToString("N")
                };

                // The job takes a list, so the single map is wrapped in a one-element list; all
                // four buttons pass the same "dhud" string as the second argument.
                var addJob = new ZJobDefenceMapAdd(new List<ZDefenceMapBaseSettings>{ mapSettings }, "dhud");
                addJob.Schedule();
            });
            
            // Same as the rare sealed button except that rarity is 1.
            menuBuilder.AddButton("Profile/Defence/Add sealed common map", null, (context) =>
            {
                var mapSettings = new ZDefenceMapSealedSettings
                {
                    rarity = 1,
                    id = Guid.NewGuid().ToString("N")
                };

                var addJob = new ZJobDefenceMapAdd(new List<ZDefenceMapBaseSettings>{ mapSettings }, "dhud");
                addJob.Schedule();
            });
            
            menuBuilder.AddButton("Profile/Defence/Add unsealed rare map", null, (context) =>
            {
                // One random draw sets both currentDurability and initialDurability, so the two
                // are equal when the map is added.
                var startDurability = ZRandomUtility.Range(10, 100);
                var mapSettings = new ZDefenceMapUnsealedSettings
                {
                    rarity = 2,
                    id = Guid.NewGuid().ToString("N"),
                    currentDurability = startDurability,
                    initialDurability = startDurability,
                    roomId = new ZGameplayId
                    {
                        value = "room_1"
                    },
                    skin = 0
                };

                var addJob = new ZJobDefenceMapAdd(new List<ZDefenceMapBaseSettings>{ mapSettings }, "dhud");
                addJob.Schedule();
            });
            
            // Same as the rare unsealed button except that rarity is 1.
            menuBuilder.AddButton("Profile/Defence/Add unsealed common map", null, (context) =>
            {
                var startDurability = ZRandomUtility.Range(10, 100);
                var mapSettings = new ZDefenceMapUnsealedSettings
                {
                    rarity = 1,
                    id = Guid.NewGuid().ToString("N"),
                    currentDurability = startDurability,
                    initialDurability = startDurability,
                    roomId = new ZGameplayId
                    {
                        value = "room_1"
                    },
                    skin = 0
                };

                var addJob = new ZJobDefenceMapAdd(new List<ZDefenceMapBaseSettings>{ mapSettings }, "dhud");
                addJob.Schedule();
            });
        }
    }
}
