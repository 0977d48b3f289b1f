/*
 * Checks the power-up shortfall flow: a breakable sequence of a check and a spend, where the
 * failing check opens the not-enough popup and its buy button sells the missing amount for gems.
 */
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Tests.Chest;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FenriNo.Tests.Consumables
{
    [Collection("EngineLoop")]
    public class ConsumablesClientTests
    {
        /// <summary>
        /// Spending more power-ups than the player has stops at the check, which opens the
        /// not-enough popup with the shortfall and its gem price; buying there adds the shortfall
        /// for gems, and the spend still fails.
        /// </summary>
        [Fact]
        public void SpendingMorePowerUpsThanHeldOpensTheNotEnoughPopupWhichSellsTheShortfall()
        {
            // The player holds 1 hammer and 100 gems and asks to spend 3.
            using (var bed = ChestClientTests.Login(gems: 100, x => x.consumables.powerUps[ZGpPowerUpType.Hammer] = 1))
            {
                var spend = new ZJobSequenceBreakable(
                    new ZJobCheckEnoughPowerUp(ZGpPowerUpType.Hammer, 3),
                    new ZJobTrySpentPowerUp(ZGpPowerUpType.Hammer, 3, "test"));
                spend.Schedule();
                ZUiManager ui = ZNewGlob<ZUiManager>.instance;
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown("not_enough_power_ups_popup"), 20));
                ZUiBaseWidget popup = ui.GetPopup("not_enough_power_ups_popup");
                // The popup shows the shortfall, 3 - 1 = 2, and its price of 30 gems.
                Assert.Equal("2", popup.transform.Find("_countText").GetComponent<Text>().text);
                Assert.Equal("30", popup.transform.Find("_gemsText").GetComponent<Text>().text);

                popup.transform.Find("_buyButton").GetComponent<Button>().OnPointerClick(null);

                Assert.True(EngineLoop.RunUntil(() => spend.isFetched, 50));
                Assert.False(spend.isSuccessful);
                // Buying takes 30 gems (100 - 30 = 70) and adds 2 hammers (1 + 2 = 3); the
                // sequence still fails, and all 3 hammers remain, so the spend did not take them.
                Assert.Equal(70, bed.profile.consumables.gems);
                Assert.Equal(3, bed.profile.consumables.powerUps[ZGpPowerUpType.Hammer]);
                Assert.False(ui.IsPopupShown("not_enough_power_ups_popup"));
            }
        }
    }
}
