/*
 * Warms up a fixed set of client settings by asking the settings manager's repository for each
 * listed type once and discarding the results. DoExecute starts a coroutine that walks the static
 * list in order and builds a key from each type and its arguments. It yields a frame after every
 * fifth lookup, so the work is spread over several frames. When the list is done, the job answers
 * with a simple success.
 */
using System;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Settings.Common.Protocol.V1;
using FenriNo.AppLogic.Tutorial.Common.Settings;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Common.Settings.Profile;
using FenriNo.Jobs;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using FenriNo.Settings.Gameplay;
using FenriNo.SettingsExtraction.Common;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Settings;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Bot.League.Common.Settings;
using FenriNo.AppLogic.Shop.Common.Settings;
using JalriNor;
using JalriNor.Network.Common.Protocol;
using ZSettingsKey = FenriNo.AppLogic.Settings.Common.ZSettingsKey;
using ZLeaguesBotHolderSettings = FenriNo.AppLogic.Bot.League.Common.Settings.ZLeaguesBotHolderSettings;

namespace FenriNo.AppLogic.Settings.Client
{
    public class ZJobPreloadSettings : ZJob<ZAnsSimple>
    {
        /// <summary>
        /// Pairs of a settings type and its key arguments, walked in list order by CoExecute. An
        /// empty array means no arguments. A type may appear more than once when its arguments
        /// differ, as with ZStarsSettings for two gameplay modes and the offer, node and node-map
        /// types for Lightning and Story. ZStarsSettings passes the mode's name as a string, while
        /// the offer entries pass the enum values themselves. The list is static, so every instance
        /// of the job shares it.
        /// </summary>
        private static List<KeyValuePair<Type, object[]>> _typesToPreload = new List<KeyValuePair<Type, object[]>>
        {
            new KeyValuePair<Type, object[]>(typeof(ZTutorialSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZProgressSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZConsumablesGeneralSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpFindRoomsSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpMonsterGradeTablesSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpGoldTablesSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpOrbTablesSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpRoomsTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpDifficultyTablesSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZStarsSettings), new object[]{ZGameplayModeType.DefenceMap.ToString()}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpMatchmakingSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpOpponentTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpOpponentAttackTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpOpponentRoomsTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPvpOpponentSkillSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZRitualTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZRitualTotalOrbTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZOrbSlotsUnlockSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZUpgradeTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZGradeRoomObjectTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZOrbsGeneratorTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZGoldGeneratorTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZBaseOrbProbabilitySettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZOrbBoosterSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZLeaguesHolderSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZLeaguesBotHolderSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZChestRewardsTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZChestsTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZChestUnlockingHolderSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZChestGeneralSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZDefenceGeneralSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZDefenceMapUnsealTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZDefenceMapRarityTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZMissionsTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZMissionGoalsTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZMissionMechanicsHelpTableSettings), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZOfferSettingsHolder), new object[]{ZOfferType.Lightning}),
            new KeyValuePair<Type, object[]>(typeof(ZOfferSettingsHolder), new object[]{ZOfferType.Story}),
            new KeyValuePair<Type, object[]>(typeof(ZNodeSettingsHolder), new object[]{ZOfferType.Lightning}),
            new KeyValuePair<Type, object[]>(typeof(ZNodeSettingsHolder), new object[]{ZOfferType.Story}),
            new KeyValuePair<Type, object[]>(typeof(ZNodesMapSettings), new object[]{ZOfferType.Lightning}),
            new KeyValuePair<Type, object[]>(typeof(ZNodesMapSettings), new object[]{ZOfferType.Story}),
            new KeyValuePair<Type, object[]>(typeof(ZPveLevelSettingsHolder), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZPveLocationSettingsHolder), new object[]{}),
            new KeyValuePair<Type, object[]>(typeof(ZStarsSettings), new object[]{ZGameplayModeType.PVE25.ToString()}),
        };
        
        /// <summary>
        /// Hands the work to a coroutine so the lookups can be spread across frames instead of
        /// running inside this call.
        /// </summary>
        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        System.Collections.IEnumerator CoExecute()
        {
            // Waits one frame before the first lookup, so no settings are read during the
            // DoExecute call itself.
            yield return null;
            // Counts the lookups made so far in this run and drives the frame pacing below.
            int cIt = 0;
            foreach (var pair in _typesToPreload)
            {
                // The returned envelope is not kept; the call is made only for the loading it
                // triggers in the repository.
                ZSettingsManager.instance.GetRepository().Get(ZSettingsKey.For(pair.Key, pair.Value));
                // Pre-increment makes the count start at 1, so a frame is yielded after lookups 5,
                // 10, 15 and so on. With the 45 entries listed, that is nine pauses, the last one
                // right after the final entry and before the answer.
                if (++cIt % 5 == 0)
                {
                    yield return null;
                }
            }
            // The answer is always true because the loop has no failure path of its own. An
            // exception thrown by a lookup would leave the coroutine before this line.
            Fetch(new ZAnsSimple(true));
        }
    }
}
