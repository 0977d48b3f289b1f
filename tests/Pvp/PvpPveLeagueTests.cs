/*
 * Drives PvP, PvE and league flows across buses. Commands go through the bed or onto the appLogic
 * command bus, and gameplay outcomes such as ZGpEventSpinDone and ZGpEventGameFinished are
 * published on the gameplay event bus. Results are read from the profile, from collected events
 * and, for found opponents, from the OpponentFound handler. Some tests also go through the client
 * side: a spin job driven by EngineLoop, UI popups and the search screen over a local network
 * transport, and the client's profile copy in ZProfileManager. Later starts are simulated with
 * holder.End and holder.Begin, or by a new bed on a saved profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings.Ext;
using FenriNo.AppLogic.Defence.Server.Profile;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.AppLogic.League.Server.Profile;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Pve.Server.Profile;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Pvp.Server.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Common.Profile;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Shield.Server.Profile;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.Common.Commands;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Common.Events;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Menu.Screens;
using FenriNo.Profile;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Tests.Profile;
using JalriNor.Global;
using JalriNor.Network.Client;
using JalriNor.Network.Common.Protocol.Connection;
using JalriNor.Skeleton;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FenriNo.Tests.Pvp
{
    /// <summary>
    /// PvP, PvE and leagues through their profile systems, joined on the appLogic buses over the
    /// shipped settings, with the gameplay's answers published on the gameplay bus.
    /// </summary>
    [Collection("EngineLoop")]
    public class PvpPveLeagueTests
    {
        /// <summary>
        /// Collects every ZEventOpponentFound published on the appLogic event bus. It registers in
        /// its constructor and unregisters in Dispose, so a using block ends the handling together
        /// with the test.
        /// </summary>
        private sealed class OpponentFound : ZIEventHandler<ZEventOpponentFound>, IDisposable
        {
            public readonly List<ZGameplayModeSettings> found = new List<ZGameplayModeSettings>();

            public OpponentFound()
            {
                ZEventBus.GetBus("appLogic").RegisterHandler<ZEventOpponentFound>(this);
            }

            public void Handle(ZEventOpponentFound message)
            {
                // Only the gameplay mode settings are kept, in order of arrival, so the last entry
                // belongs to the latest search.
                found.Add(message.gameplayModeSettings);
            }

            public void Dispose()
            {
                ZEventBus.GetBus("appLogic").UnRegisterHandler<ZEventOpponentFound>(this);
            }
        }

        [Fact]
        public void ABotOpponentIsFoundRaidedAndRevengedAndThePvpDataChanges()
        {
            using (var bed = new ProfileTestBed())
            using (var opponents = new OpponentFound())
            {
                // Level 2 is the level searched below, and the bot found is expected to be within
                // one of it, so from 1 to 3.
                bed.profile.progress.level = 2;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemPvp());
                // Beginning schedules the bot raids on the player's dungeon.
                Assert.Single(bed.Events<ZProfileEventDefenceDungeonAttackScheduled>());

                // A search without a defence result yields a Raide against a bot.
                ZCommandBus.GetBus("appLogic").Publish(new ZCmdSearchOpponent { level = 2 });
                var raid = Assert.Single(opponents.found);
                Assert.Equal(ZGameplayModeType.Raide, raid.type);
                // A bot of a level one off the player's, its power from the opponent table.
                var table = ZSettingsManager.instance.GetSettings<ZPvpOpponentTableSettings>().items.Find(x => x.level == raid.opponent.level);
                // The opponent table row for the bot's own level gives the power range that the
                // bot must fall in.
                Assert.InRange(raid.opponent.level, 1, 3);
                Assert.InRange(raid.opponent.power, table.powerRange.min, table.powerRange.max);
                Assert.Equal(2, raid.dungeonSettings.rooms.Count);

                // The raid is won: the spin steals an orb and its gold is enrolled.
                ZEventBus.GetBus("gameplay").Publish(new ZGpEventSpinDone
                {
                    gameplayModeType = ZGameplayModeType.Raide,
                    isSuccessful = true,
                    rewards = new List<ZRewardBaseSettings> { new ZRewardGoldSettings { value = 70 } }
                });
                // The spin's rewards are published first and the game's end after. After both, the
                // 70 gold is in the profile, one orb counts as stolen, and one Raide is counted in
                // the play statistics.
                ZEventBus.GetBus("gameplay").Publish(new ZGpEventGameFinished { gameplayModeSettings = raid, isSuccessful = true });
                Assert.Equal(70, bed.profile.consumables.gold);
                Assert.Equal(1, bed.profile.pvp.stolenOrbsCount);
                Assert.Equal(1, bed.profile.pvp.modesPlayStatistic[ZGameplayModeType.Raide]);

                // The raider who stole an orb is found again: its retrieve carries the orb.
                ZCommandBus.GetBus("appLogic").Publish(new ZCmdSearchOpponent
                {
                    level = 2,
                    defenceDungeonResult = new ZProfileDataDefenceDungeonResult { userName = "Raider", userLevel = 3, userPower = 320, stolenOrb = 150 }
                });
                // With a defence result, the search instead builds a Retrive against that raider,
                // and the stolen orb's value travels in the mode's context as the string 150.
                var retrieve = opponents.found.Last();
                Assert.Equal(ZGameplayModeType.Retrive, retrieve.type);
                Assert.Equal("Raider", retrieve.opponent.name);
                Assert.Equal("150", retrieve.context["stolen_orb"]);

                // A failed spin of the retrieve counts towards the next spin and steals nothing.
                ZEventBus.GetBus("gameplay").Publish(new ZGpEventSpinDone { gameplayModeType = ZGameplayModeType.Retrive, isSuccessful = false });
                // spinIndex counts the failed spin, going from 0 to 1, while stolenOrbsCount stays
                // at 1.
                Assert.Equal(1, bed.profile.pvp.spinIndex);
                Assert.Equal(1, bed.profile.pvp.stolenOrbsCount);
            }
        }

        /// <summary>
        /// Tutorial step 12's retrieve: its spin, made with the fight's rewards and a won result,
        /// pays the gold and xp and gives back one orb of the stolen value.
        /// </summary>
        [Fact]
        public void AWonRetrieveSpinPaysTheFightsRewardsAndGivesBackOneOrb()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                // Eight orb slots, as in the ritual tests: 0 and 1 on the totem and 2 to 7 in the
                // inventory, so the returned orb has a place to land.
                bed.profile.ritual.orbsContainer.AddSlots(8);
                bed.profile.ritual.slotIds.AddRange(new[] { 0, 1 });
                bed.profile.ritual.orbInventory.slotIds.AddRange(new[] { 2, 3, 4, 5, 6, 7 });
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new FenriNo.AppLogic.Ritual.Server.Profile.ZProfileSystemRitual(), new ZProfileSystemPvp(), new FenriNo.AppLogic.Progress.Server.Profile.ZProfileSystemProgress());
                // The asserts below rely on a spin handler being present once the systems have
                // joined.
                Assert.NotNull(ZNewGlob<FenriNo.Gameplay.Logic.ZSpinHandler>.instance);

                var rewards = new List<ZRewardBaseSettings> { new ZRewardGoldSettings { value = 96 }, new FenriNo.AppLogic.Progress.Common.Reward.ZRewardXpSettings { value = 50 }, new FenriNo.AppLogic.Ritual.Common.Reward.ZRewardOrbSettings { value = 10 } };
                // A Retrive spin that carries 96 gold, 50 xp and an orb of 10 is scheduled as a
                // job.
                var spin = new FenriNo.Common.Jobs.ZJobSpin(ZGameplayModeType.Retrive, 0.5f, rewards, 0, true);
                spin.Schedule();
                // RunUntil drives the engine loop until the job is fetched, bounded by 60, and a
                // false result fails the test.
                Assert.True(EngineLoop.RunUntil(() => spin.isFetched, 60));
                Assert.True(spin.ans.isWon);
                Assert.Equal(96, bed.profile.consumables.gold);
                Assert.Equal(50, bed.profile.progress.xp);
                // Only slots with an orbValue above 0 are compared, so empty slots don't count.
                Assert.Equal(new[] { 10 }, bed.profile.ritual.orbsContainer.slots.Where(x => x.orbValue > 0).Select(x => x.orbValue));
            }
        }

        [Fact]
        public void TheDefencePopupsRevengeButtonFindsTheRaiderAgainOnTheSearchScreen()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                bed.profile.progress.level = 2;
                // One successful raid by Raider gives the popup a result widget with a revenge
                // button.
                bed.profile.defence.results.Add(new ZProfileDataDefenceDungeonResult { userName = "Raider", userLevel = 3, userPower = 320, isSuccessful = true });
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemDefence(), new ZProfileSystemPvp());
                // The client's ZProfileManager gets a clone, which is a separate object from
                // bed.profile, and the isRevenged check below reads bed.profile.
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                // The search runs as a network job: a local transport that accepts the connection.
                var network = new GameObject("network");
                // The network object stays inactive while its children and components are added.
                // Its components therefore only wake after currentTransport is set and the
                // hierarchy is complete.
                network.SetActive(false);
                var transport = new GameObject("local_transport");
                transport.transform.SetParent(network.transform);
                var accept = new GameObject("predefined_input_container");
                accept.transform.SetParent(transport.transform);
                var connected = new GameObject("server_connect_response");
                connected.transform.SetParent(accept.transform);
                // The connect response with an ok code sits under the local transport, which
                // answers the connection with it.
                connected.AddComponent<ZNetworkMessageScriptObject>().messageObject = new ZServerConnectResponse { ansCode = ZServerConnectResponse.AnsCode.ok };
                network.AddComponent<ZNetworkManager>().currentTransport = transport.AddComponent<ZNetworkLocalTransport>();
                network.SetActive(true);

                var ui = ZUiManager.instance;
                // Its close button hides it and is reported.
                var closed = new List<string>();
                // Records the name of each close event, so the count below shows it was reported
                // exactly once.
                ui.SubscribeEvent("defence_close_button_clicked", x => closed.Add(x.eventName));
                ui.ShowPopup("defence_results_popup");
                ui.GetPopup("defence_results_popup").transform.Find("_closeButton").GetComponent<Button>().onClick.Invoke();
                Assert.False(ui.IsPopupShown("defence_results_popup"));
                Assert.Single(closed);
                // The popup is shown again for the revenge path after the close check.
                ui.ShowPopup("defence_results_popup");
                // The revenge button sits in the cloned result widget under _resultsParent.
                // Clicking it starts the search, and the loop runs until the search screen shows,
                // bounded by 600.
                ui.GetPopup("defence_results_popup").transform.Find("_resultsParent/_resultWidgetPrefab(Clone)/_revengeButton").GetComponent<Button>().onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => ui.IsScreenShown("search_opponent_screen"), 600));

                var revenge = ui.GetScreen("search_opponent_screen").GetComponent<ZUiSearchOpponentScreenController>().gameplayModeSettings;
                Assert.Equal(ZGameplayModeType.Revenge, revenge.type);
                Assert.Equal("Raider", revenge.opponent.name);
                // Revenge marks the server-side result as revenged and leaves the popup closed.
                Assert.True(bed.profile.defence.results[0].isRevenged);
                Assert.False(ui.IsPopupShown("defence_results_popup"));
            }
        }

        [Fact]
        public void TheShopsShieldKeepsADueBotRaidOffTheDungeonUntilItEnds()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.consumables.gold = 3000;
                // Every room object type of grade 1 and two inventory slots with base maps make up
                // the dungeon a raid runs against.
                ZSettingsManager.instance.GetSettings<ZGradeRoomObjectTableSettings>().items.Where(x => x.grade == 1).ToList().ForEach(x => bed.profile.dungeon.objectsGrades[x.type] = 1);
                for (var i = 0; i < 2; i++)
                {
                    bed.profile.defence.inventory.Add(new ZProfileDataDefenceMapUnsealedSlot { index = i, map = ZSettingsManager.instance.GetSettings<ZDefenceGeneralSettings>().CreateBaseMap() });
                }
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemShield(), new ZProfileSystemDefence(), new ZProfileSystemPvp());
                // The shop's shield_day item is enrolled as a reward, which runs the shield for
                // about 24 hours from now.
                var shield = ZSettingsManager.instance.GetSettings<ZShopItemTableSettings>().items.Find(x => x.id == "shield_day");
                bed.Publish(new ZProfileCmdRewardEnroll { rewards = new[] { shield.reward }, source = "shop" });
                Assert.InRange(bed.profile.shield.endTime, DateTime.UtcNow.AddHours(23.9), DateTime.UtcNow.AddHours(24));

                // A raid due an hour ago, as the next start finds it: the shield keeps it off.
                var due = JsonConvert.SerializeObject(new List<DateTime> { DateTime.UtcNow.AddHours(-1) });
                // Due raid times are kept in player prefs under attack_times as a JSON list of UTC
                // times, here a single raid due an hour ago. The end and begin that follow make
                // the next start, and the shield covers that time, so no attack event follows.
                ZPlayerPrefs.SetString("attack_times", due);
                bed.holder.End();
                bed.holder.Begin();
                Assert.Empty(bed.Events<ZProfileEventDefenceDungeonWasAttacked>());

                // Once the shield ended before that time, the raid comes through.
                bed.profile.shield.endTime = DateTime.UtcNow.AddHours(-2);
                // With the shield ended two hours ago, before the raid time, attack_times is
                // written again, so the next start finds the same due raid, and this time it
                // lands.
                ZPlayerPrefs.SetString("attack_times", due);
                bed.holder.End();
                bed.holder.Begin();
                Assert.Single(bed.Events<ZProfileEventDefenceDungeonWasAttacked>());
                // The raid that came through is recorded as the single defence result.
                Assert.Single(bed.profile.defence.results);
            }
        }

        /// <summary>
        /// Publishes a construct command for the level and returns the settings of the newest
        /// constructed event, so each call reads its own level.
        /// </summary>
        private static ZGameplayModeSettings ConstructPveLevel(ProfileTestBed bed, int levelNo)
        {
            bed.Publish(new ZProfileCmdPveLevelConstruct { pveLevelNo = levelNo });
            return bed.Events<ZProfileEventPveLevelConstructed>().Last().gameplayModeSettings;
        }

        [Fact]
        public void PveLevelsAreCompletedInOrderAndTheNextLocationUnlocks()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemPve());

                // Levels 1 and 2 of the first location. Each win gives 3 stars and opens the next
                // level at -1, which means unlocked without stars, and 10 gold per win makes 20.
                foreach (var levelNo in new[] { 1, 2 })
                {
                    var level = ConstructPveLevel(bed, levelNo);
                    Assert.Equal(ZGameplayModeType.Pve, level.type);
                    ZEventBus.GetBus("gameplay").Publish(new ZGpEventGameFinished
                    {
                        gameplayModeSettings = level,
                        isSuccessful = true,
                        rewards = new List<ZRewardBaseSettings> { new ZRewardGoldSettings { value = 10 } }
                    });
                    Assert.Equal(3, bed.profile.pve.levelsProgress[levelNo]);
                    // The next level of the location is unlocked without stars.
                    Assert.Equal(-1, bed.profile.pve.levelsProgress[levelNo + 1]);
                }
                Assert.Equal(20, bed.profile.consumables.gold);
                // Winning ordinary levels alone unlocks no location.
                Assert.Empty(bed.Events<ZProfileEventPveLocationUnlocked>());

                // The garden's boss is beaten by the spin after its game.
                var boss = ConstructPveLevel(bed, 3);
                Assert.Equal("rat", boss.opponent.id);
                // The boss game is won here, and the location unlock is checked only after the
                // spins that follow.
                ZEventBus.GetBus("gameplay").Publish(new ZGpEventGameFinished { gameplayModeSettings = boss, isSuccessful = true });
                // A lost spin raises the index of the next spin's chance in the client's copy.
                ZProfileManager.instance.Set(bed.profile.Clone() as ZProfileData);
                // The client's copy is set from a clone, and ZPvpManager's spinIndex read from it
                // starts at 0 and rises to 1 after the lost spin.
                Assert.Equal(0, ZNewGlob<ZPvpManager>.instance.profileData.spinIndex);
                ZEventBus.GetBus("gameplay").Publish(new ZGpEventSpinDone { gameplayModeType = ZGameplayModeType.Pve, isSuccessful = false });
                Assert.Equal(1, ZNewGlob<ZPvpManager>.instance.profileData.spinIndex);
                // The won spin unlocks castle and opens its first level, 4, at -1. The Pve count
                // reaches 3: levels 1, 2 and the boss.
                ZEventBus.GetBus("gameplay").Publish(new ZGpEventSpinDone { gameplayModeType = ZGameplayModeType.Pve, isSuccessful = true });

                var unlocked = Assert.Single(bed.Events<ZProfileEventPveLocationUnlocked>());
                Assert.Equal("garden", unlocked.oldLocationId);
                Assert.Equal("castle", unlocked.newLocationId);
                Assert.Equal("castle", bed.profile.pve.currentLocationId);
                Assert.Equal(-1, bed.profile.pve.levelsProgress[4]);
                Assert.Equal(3, bed.profile.pve.modesPlayStatistic[ZGameplayModeType.Pve]);
            }
        }

        [Fact]
        public void ALostPveLevelKeepsItsStarsAndUnlocksNothing()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.Join(new ZProfileSystemPve());

                var level = ConstructPveLevel(bed, 1);
                ZEventBus.GetBus("gameplay").Publish(new ZGpEventGameFinished { gameplayModeSettings = level, isSuccessful = false });

                // A lost first level stays at -1, open with no stars, level 2 gets no entry at
                // all, and lastPlayedLevel still records the attempt.
                Assert.Equal(-1, bed.profile.pve.levelsProgress[1]);
                Assert.False(bed.profile.pve.levelsProgress.ContainsKey(2));
                Assert.Equal(1, bed.profile.pve.lastPlayedLevel);
            }
        }

        [Fact]
        public void OrbsGainedMoveThePlayerUpTheLeagueAndItsEndPromotesWithTheTopRewards()
        {
            using (var bed = new ProfileTestBed())
            {
                // The name and level 3 are set before joining, because joining already begins the
                // league and builds its roster of 10.
                bed.profile.user.name = "Player";
                bed.profile.progress.level = 3;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemLeague());

                var first = bed.Events<ZProfileEventLeagueUpdated>().Last();
                Assert.Equal(10, first.leagueUserSettings.Count);
                Assert.Equal(0, bed.profile.league.leagueIdCurrent);
                // leagueRank is keyed by the league id as a string, here league 0.
                int startRank = bed.profile.league.leagueRank["0"];

                // The player's rating is the orbs gained since the league began.
                bed.profile.ritual.orbsContainer.AddSlot(1000000);
                // An orb of 1000000 puts the player's rating far above any bot, so this update
                // moves the rank to 1.
                ZCommandBus.GetBus("appLogic").Publish(new ZCmdLeagueUpdate());
                Assert.Equal(1, bed.profile.league.leagueRank["0"]);
                // The position event is only looked for when the rank actually moved, since a
                // start already at 1 gives none to check.
                if (startRank != 1)
                {
                    var moved = bed.Events<ZProfileEventLeaguePositionChanged>().Last();
                    Assert.Equal(startRank, moved.previousPosition);
                    Assert.Equal(1, moved.newPosition);
                }

                // forceFinishLeague ends the league now: rank 1 gives leagueChanges 1, a move up
                // to league id 1.
                ZCommandBus.GetBus("appLogic").Publish(new ZCmdLeagueUpdate { forceFinishLeague = true });
                var consumed = Assert.Single(bed.Events<ZProfileEventLeagueRewardsConsumed>());
                Assert.Equal(1, consumed.rank);
                Assert.Equal(1, consumed.leagueChanges);
                // Promoted to bronze, which the player's level lets in; the wooden top reward paid.
                Assert.Equal(1, bed.profile.league.leagueIdCurrent);
                Assert.False(bed.profile.league.isLocked);
                // 300 gold is the top reward of the league the player left, added to a gold count
                // that was never seeded.
                Assert.Equal(300, bed.profile.consumables.gold);
            }
        }

        /// <summary>
        /// A later start begins the league on the profile that the last save (a league update)
        /// sent: it holds the roster, so the same bots and the player's standing come back.
        /// </summary>
        [Fact]
        public void ALaterStartFindsTheLeaguesRosterThatItsLastSaveHeld()
        {
            List<string> roster;
            ZProfileData saved;
            using (var bed = new ProfileTestBed())
            {
                bed.profile.user.name = "Player";
                bed.profile.progress.level = 3;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemLeague());
                roster = bed.Events<ZProfileEventLeagueUpdated>().Last().leagueUserSettings.Select(x => x.name).ToList();
                // The last profile handed over for saving is kept, and the second bed begins from
                // it as a later start would.
                saved = bed.savedProfiles.Last();
            }
            using (var bed = new ProfileTestBed())
            {
                bed.profile = saved;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemLeague());
                // Names are sorted on both sides, so only the members are compared, not their
                // order.
                Assert.Equal(roster.OrderBy(x => x), bed.Events<ZProfileEventLeagueUpdated>().Last().leagueUserSettings.Select(x => x.name).OrderBy(x => x));
            }
        }

        /// <summary>
        /// Seventh of ten in bronze (three demoted, three in the low group) keeps the league and
        /// pays the mid rewards.
        /// </summary>
        [Fact]
        public void ABronzeLeagueEndedSeventhOfTenKeepsThePlayerThereWithTheMidRewards()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.user.name = "Player";
                bed.profile.progress.level = 3;
                bed.profile.league.leagueIdCurrent = 1;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemLeague());

                // The bots of league 1 get ratings 90, 80, 70 and so on, down by 10 each. With ten
                // members there are nine bots, so the last one has 10.
                var bots = bed.profile.league.leaguesUserSettings["1"].Where(x => x.isBot).ToList();
                for (int i = 0; i < bots.Count; i++)
                    bots[i].rating = 90 - 10 * i;
                // 35 orbs give the player a rating of 35. Six bots (90 down to 40) rank above and
                // three (30 down to 10) below, so the player ends seventh.
                bed.profile.ritual.orbsContainer.AddSlot(35);
                ZCommandBus.GetBus("appLogic").Publish(new ZCmdLeagueUpdate { forceFinishLeague = true });

                var consumed = Assert.Single(bed.Events<ZProfileEventLeagueRewardsConsumed>());
                Assert.Equal(7, consumed.rank);
                // leagueChanges 0 keeps league id 1, and the 300 gold paid is the mid reward.
                Assert.Equal(0, consumed.leagueChanges);
                Assert.Equal(1, bed.profile.league.leagueIdCurrent);
                Assert.Equal(300, bed.profile.consumables.gold);
            }
        }
    }
}
