/*
 * Buys a chest with gems. The price comes from the chest unlocking settings for the chest type, a
 * check job confirms the player has enough gems, and a spend job takes them with reason buy_chest
 * and the chest type as a parameter. The answer is the spend job's success, or false when gems are
 * short.
 */
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.Jobs;
using FenriNo.Settings.Store;
using ZSettingsManager = FenriNo.AppLogic.Settings.Common.ZSettingsManager;
using JalriNor;
using JalriNor.Global;

namespace FenriNo.Jobs.Shop
{
    public class ZJobBuyChest : ZNetworkJob<ZAnsSimple>
    {
        private string _chestType;

        public ZJobBuyChest(string chestType)
        {
            _chestType = chestType;
            _needShowPopup = false;
            _needCheckInternet = false;
        }

        protected override IEnumerator CoExecute()
        {
            var result = false;
            var chestUnlockingHolderSettings = ZSettingsManager.instance.GetSettings<ZChestUnlockingHolderSettings>();
            // An unknown chest type has no key here, so the dictionary lookup throws.
            ZChestUnlockingSettings chestUnlockingSettings = chestUnlockingHolderSettings.chestSettingsDict[_chestType];
            var gems = chestUnlockingSettings.gems;
            var jobCheckEnoughGems = new ZJobCheckEnoughGems(gems);
            yield return ScheduleAndWaitJob(jobCheckEnoughGems);
            // When gems are short, nothing is spent and the answer stays false.
            if (jobCheckEnoughGems.ans.isSuccessful)
            {
                var parameters = new Dictionary<string, string>
                {
                    {"chest", _chestType}
                };
                var jobTrySpentGems = new ZJobTrySpentGems(gems, "buy_chest", parameters);
                yield return ScheduleAndWaitJob(jobTrySpentGems);

                var eventParams = new Dictionary<string, object>()
                {
                    {"gems_price", gems},
                };

                // Sent after the spend job whatever its outcome; legendary is reported as
                // epic_chest_purchased, and other types send nothing.
                if (_chestType == "mystic")
                {
                    ZObjectExtEvent.SendEvent(this, "mystic_chest_purchased", eventParams);
                }
                else if (_chestType == "legendary")
                {
                    ZObjectExtEvent.SendEvent(this, "epic_chest_purchased", eventParams);
                }
                result = jobTrySpentGems.ans.isSuccessful;
            }
            _ans = new ZAnsSimple(result);
        }
    }
}
