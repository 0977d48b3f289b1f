/*
 * Adds debug HUD menu entries under "Profile/Consumables" that change the player's consumables by
 * scheduling jobs. Buttons add or spend one key, add gold or gems by an amount set in int editors,
 * add five of any power-up type, and add five chips for each upgradable object key. Every job uses
 * the initiator "dhud", which ZAnalyticsTrackerConsumables counts as a "purchase" source.
 */
using System;
using System.Reflection;
using JalriNor;
using JalriNor.Global.Dhud;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Reward.Client;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Reward;
using FenriNo.AppLogic.Upgrade.Common.Settings;

namespace FenriNo.AppLogic.Consumables.Client.Dhud
{
    public class ZDhudModuleConsumables : ZDhudModule
    {
        /// <summary>
        /// These hold the values set in the editors and are read only when the matching "Add"
        /// button is pressed.
        /// </summary>
        private int _goldValue;
        private int _gemsValue;

        protected override void DoSetup()
        {
            menuBuilder.AddButton("Profile/Consumables/Add 1 key", null, xContext =>
            {
                var job = new ZJobRewardEnroll(new ZRewardBaseSettings[]{new ZRewardKeySettings {count = 1}}, "dhud");
                job.Schedule();
            });
            menuBuilder.AddButton("Profile/Consumables/Spent 1 key", null, xContext =>
            {
                var job = new ZJobTrySpentKeys(1, "dhud");
                job.Schedule();
            });
            
            // The editor limits the amount to 0..30000. Pressing "Add gold" with 0 still schedules
            // a reward job.
            menuBuilder.AddEditInt("Profile/Consumables/Gold value : ", null, xContext => _goldValue, (xContext, xVal) => _goldValue = xVal, 0, 30000);
            menuBuilder.AddButton("Profile/Consumables/Add gold", null, xContext =>
            {
                var job = new ZJobRewardEnroll(new ZRewardBaseSettings[]{new ZRewardGoldSettings() { value = _goldValue }}, "dhud");
                job.Schedule();
            });
            
            menuBuilder.AddEditInt("Profile/Consumables/Gems value : ", null, xContext => _gemsValue, (xContext, xVal) => _gemsValue = xVal, 0, 30000);
            menuBuilder.AddButton("Profile/Consumables/Add gems", null, xContext =>
            {
                var job = new ZJobRewardEnroll(new ZRewardBaseSettings[]{new ZRewardGemSettings() { value = _gemsValue }}, "dhud");
                job.Schedule();
            });
            
            // One button is made for each enum value. The value is passed to the button as its
            // context and cast back inside the callback, not captured from the loop.
            var powerUpTypes = Enum.GetValues(typeof(ZGpPowerUpType));
            foreach (var powerUpType in powerUpTypes)
            {
                menuBuilder.AddButton($"Profile/Consumables/Add 5 {powerUpType} powerUp", powerUpType, context =>
                {
                    var powerUpTypeVal = (ZGpPowerUpType)context;
                    var job = new ZJobRewardEnroll(new ZRewardBaseSettings[]{ new ZRewardPowerUpSettings { type = powerUpTypeVal, count = 5 }}, "dhud");
                    job.Schedule();
                });
            }
            var objectKeysType = typeof(ZUpgradableObjectKey);
            // Reflection reads every public static field of ZUpgradableObjectKey as a string key.
            // A field that is not a string gives a null key.
            var fields = objectKeysType.GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (var field in fields)
            {
                var key = field.GetValue(null) as string;
                menuBuilder.AddButton($"Profile/Consumables/Add 5 {key} chips", key, context =>
                {
                    var key1 = context as string;
                    // Chips are always granted at Epic rarity, 5 at a time.
                    var job = new ZJobRewardEnroll(new[] { new ZRewardChipSettings { upgradeChip = new ZUpgradeChipSettings { upgradableObjectKey = key1, rarity = ZChipRarity.Epic }, count = 5 }},
                        "dhud");
                    job.Schedule();
                });
            }
        }
    }
}
