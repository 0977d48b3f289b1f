/*
 * Drives the lobby's client jobs, screens and popups over the engine loop against a ProfileTestBed
 * that runs the real profile systems. Each test seeds the bed's profile and joins only the systems
 * its feature needs. It then hands the client profile manager the profile itself or a clone of it.
 * Finally it schedules a job or presses UI controls, stepping the loop until a condition holds.
 * Assertions check both the bed's profile and the client managers, so one check proves that a
 * command reached the server side and that the client heard the answer. Run and Answer wrap the
 * common pattern of scheduling a job, waiting for it and checking its answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Consumables.Client.Ui;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Defence.Client;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings.Ext;
using FenriNo.AppLogic.Defence.Server.Profile;
using FenriNo.AppLogic.League.Client;
using FenriNo.AppLogic.League.Server.Profile;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Server.Profile;
using FenriNo.Profile;
using JalriNor.Skeleton;
using FenriNo.Profile.Client;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Tests.Profile;
using JalriNor;
using JalriNor.Global;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FenriNo.Tests.Client
{
    /// <summary>
    /// The client jobs of the lobby's features on the engine loop, each publishing its command to
    /// the real profile systems and answering from their events.
    /// </summary>
    [Collection("EngineLoop")]
    public class ClientJobsTests
    {
        /// <summary>
        /// Frame cap for every wait; asserting RunUntil's result turns a hang into a test failure
        /// instead of a stuck run.
        /// </summary>
        private const int _maxFrames = 600;

        /// <summary>
        /// Schedules the job, steps the loop until it is fetched or the cap runs out, then returns
        /// the same job so the caller can read its answer.
        /// </summary>
        private static TJob Run<TJob>(TJob job) where TJob : ZIJob
        {
            job.Schedule();
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, _maxFrames));
            return job;
        }

        /// <summary>
        /// Fails with the answer's own error text when the answer is unsuccessful. Assert.IsType
        /// then demands exactly TEvent, not a subtype, and returns the message already cast.
        /// </summary>
        private static TEvent Answer<TEvent>(ZJob<ZAnsProfileEvent> job)
        {
            Assert.True(job.ans.isSuccessful, job.ans.error);
            return Assert.IsType<TEvent>(job.ans.message);
        }

        /// <summary>
        /// At login the shield manager's countdown asks ZJobShieldUpdate, whose answer comes during
        /// its publish; a shield bought later (none running) starts the countdown at once.
        /// </summary>
        [Fact]
        public void AShieldBoughtWithNoneRunningAtLoginCountsDownAtOnce()
        {
            using (var bed = new ProfileTestBed())
            {
                // There is no constructor here, so each test sets pacing itself.
                EngineLoop.paced = false;
                bed.Join(new FenriNo.AppLogic.Shield.Server.Profile.ZProfileSystemShield());
                // The manager gets the bed's profile itself, not a clone, so the client sees the
                // shield system's changes directly.
                ZProfileManager.instance.Set(bed.profile);
                var shield = ZNewGlob<FenriNo.AppLogic.Shield.Client.ZShieldManager>.instance;
                EngineLoop.Run(3);
                // After three frames with no shield bought, the countdown holds zero.
                Assert.Equal(TimeSpan.Zero, shield.leftTime);

                bed.Publish(new FenriNo.AppLogic.Shield.Common.Profile.ZProfileCmdShieldIncreaseTime { value = TimeSpan.FromHours(1), source = "shop" });
                // No loop step comes between the publish and this check, so the countdown must
                // have started during the publish. The range leaves room for the moments that pass
                // in between.
                Assert.InRange(shield.leftTime, TimeSpan.FromMinutes(59), TimeSpan.FromHours(1));
            }
        }

        /// <summary>
        /// A shield with more than a day left (a second one bought while one runs) shows its
        /// whole hours on the lobby.
        /// </summary>
        [Fact]
        public void AShieldOfOverADayShowsItsWholeHoursOnTheLobby()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                bed.Join(new FenriNo.AppLogic.Shield.Server.Profile.ZProfileSystemShield());
                ZProfileManager.instance.Set(bed.profile);
                Assert.NotNull(ZNewGlob<FenriNo.AppLogic.Shield.Client.ZShieldManager>.instance);
                Transform lobby = ZUiManager.instance.ShowScreen("lobby_screen").transform;
                EngineLoop.Run(3);
                // 24 hours 30 minutes plus 30 seconds: the spare seconds keep the minute shown at
                // 30 even if a few seconds pass before the widget reads the time.
                bed.Publish(new FenriNo.AppLogic.Shield.Common.Profile.ZProfileCmdShieldIncreaseTime { value = TimeSpan.FromHours(24.5) + TimeSpan.FromSeconds(30), source = "shop" });

                // The widget is refreshed directly, not by waiting for its own refresh.
                lobby.GetComponentInChildren<FenriNo.Menu.Widgets.Lobby.ZUiShieldLobbyWidget>().UpdateState();
                Assert.Equal("24:30", lobby.Find("ZUiShieldLobbyWidget/_textTimer").GetComponent<Text>().text);
            }
        }

        /// <summary>
        /// Attacks on the dungeon while away: the lobby's events show them in the simple popup,
        /// whose button closes it, and the lobby's shows after it go on.
        /// </summary>
        [Fact]
        public void TheOfflineAttacksPopupShowsTheAttacksAndItsButtonLetsTheLobbyGoOn()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                ZUiManager ui = ZUiManager.instance;
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                ui.ShowScreen("lobby_screen");
                EngineLoop.Run(10);
                var attacks = ZNewGlob<ZDefenceManager>.instance.eventHolder;
                // Two attacks give counts of 2, gold 30 + 20 = 50 and orbs 10 + 0 = 10, which are
                // the three texts asserted below.
                attacks.Add(new ZProfileEventDefenceDungeonWasAttacked { result = new ZProfileDataDefenceDungeonResult { stolenGold = 30, stolenOrb = 10 } });
                attacks.Add(new ZProfileEventDefenceDungeonWasAttacked { result = new ZProfileDataDefenceDungeonResult { stolenGold = 20 } });
                // A completed ritual is queued too, so a second lobby show waits behind the
                // attacks popup.
                ZNewGlob<FenriNo.AppLogic.Ritual.Client.ZRitualManager>.instance.eventHolder.Add(new FenriNo.AppLogic.Ritual.Common.Profile.ZProfileEventRitualCompleted { orbValue = 5 });

                var job = new FenriNo.Menu.Jobs.ZJobShowLobbyEvents();
                job.Schedule();
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown("defence_result_simple_popup"), _maxFrames));
                Transform popup = ui.GetPopup("defence_result_simple_popup").transform;
                Assert.Equal(new[] { "2", "50", "10" }, new[] { "_attacksText", "_goldText", "_orbsText" }.Select(x => popup.Find(x).GetComponent<Text>().text));

                popup.Find("_okButton").GetComponent<Button>().onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown("ritual_popup"), _maxFrames));
                // Closing the popup also empties the defence manager's holder of attack events.
                Assert.Empty(attacks.Get<ZProfileEventDefenceDungeonWasAttacked>());
            }
        }

        /// <summary>
        /// A door visit's orb booster is the keys spent on its doors, a refill from the screen's
        /// not-enough-keys popup included; the result screen's orb, with the booster actions the
        /// main scene gives it, counts to its value with that booster.
        /// </summary>
        [Fact]
        public void ADoorVisitsBoosterIsItsKeysSpentWithARefillAndTheResultOrbCountsToIt()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                // No keys out of five, so the first door click finds too few keys and brings up
                // the popup.
                bed.profile.consumables.keys = new FenriNo.AppLogic.Consumables.Common.Profile.ZProfileDataKeys { value = 0, maxValue = 5, keyUsedLastTime = DateTime.UtcNow };
                // Gems are given for the refill the popup's button asks for.
                bed.profile.consumables.gems = 50;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward());
                ZProfileManager.instance.Set(bed.profile);
                FenriNo.Example.Program.CreateMainScene();
                ZUiManager ui = ZUiManager.instance;
                var screen = ui.ShowScreen("brake_in_dungeon_screen").GetComponent<FenriNo.Menu.Screens.ZUiBrakeInDungeonScreenController>();
                int booster = -1;
                // -1 marks that no entrance has been found yet; the handler overwrites it with the
                // booster.
                screen.entranceFoundHandler = x => booster = x;
                screen.Setup(new FenriNo.Settings.Gameplay.ZGameplayModeSettings { type = FenriNo.Settings.Gameplay.ZGameplayModeType.Pve });
                // This click only opens the not-enough-keys popup, and the door loop below starts
                // again from door 1.
                screen.GetDoorWidget(0).OnClick();
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown("not_enough_keys_popup"), _maxFrames));
                ui.GetPopup("not_enough_keys_popup").transform.Find("_refillButton").GetComponent<Button>().onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => !ui.IsPopupShown("not_enough_keys_popup"), _maxFrames));
                // Doors are opened one at a time until the handler reports the entrance, at most
                // three.
                for (int door = 1; door <= 3 && booster < 0; door++)
                {
                    screen.GetDoorWidget(door - 1).OnClick();
                    // The lambda reads door only during this iteration's wait, before door++
                    // changes it, so it always checks the door just clicked.
                    Assert.True(EngineLoop.RunUntil(() => screen.GetDoorWidget(door - 1).state != FenriNo.Menu.Widgets.ZUiDoorWidget.State.Closed && screen.GetDoorWidget(door - 1).state != FenriNo.Menu.Widgets.ZUiDoorWidget.State.Opening, _maxFrames));
                }
                Assert.InRange(booster, 1, 3);
                // The refill gives five keys and each opened door spends one. With the entrance
                // behind door 2, for example, the booster is 2 and 3 keys are left.
                Assert.Equal(5 - booster, bed.profile.consumables.keys.value);

                var rewards = ui.GetScreen("result_screen").GetComponentInChildren<FenriNo.Menu.Widgets.Result.ZUiResultRewardsWidget>(true);
                // An orb reward of 5 with the booster, so with booster 2 the widget must count up
                // to "7".
                rewards.Setup(new List<FenriNo.AppLogic.Reward.Common.Settings.ZRewardBaseSettings> { new FenriNo.AppLogic.Ritual.Common.Reward.ZRewardOrbSettings { value = 5, booster = booster } });
                // Show is a coroutine, started on the job manager so the loop steps it.
                ZNewGlob<ZJobManager>.instance.StartCoroutine(rewards.Show());
                EngineLoop.Run(10);
                Assert.Equal((5 + booster).ToString(), rewards.transform.GetComponentInChildren<FenriNo.AppLogic.Reward.Client.Ui.ZUiRewardOrbWidget>().transform.Find("_textValue").GetComponent<Text>().text);
            }
        }

        [Fact]
        public void DefenceJobsAddAMapUnsealItOverTimeAndSetItIntoASlot()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                var general = ZSettingsManager.instance.GetSettings<ZDefenceGeneralSettings>();
                for (var i = 0; i < 3; i++)
                {
                    // Three slots: the first two hold base maps and the third is empty.
                    bed.profile.defence.inventory.Add(new ZProfileDataDefenceMapUnsealedSlot { index = i, map = i < 2 ? general.CreateBaseMap() : null });
                }
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemDefence());
                var map = new ZDefenceMapSealedSettings { id = "m1", rarity = 1 };

                Answer<ZProfileEventDefenceMapAdded>(Run(new ZJobDefenceMapAdd(new List<ZDefenceMapBaseSettings> { map }, "chest")));
                Run(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealingSlotUpdated>(new ZProfileCmdDefenceMapSealedSetToUnseal { map = map }));
                Answer<ZProfileEventDefenceUnsealingStarted>(Run(new ZJobDefenceUnsealingStart()));
                // Right after the start, the update still reports the unsealing as running.
                Assert.True(Answer<ZProfileEventDefenceUnsealingUpdated>(Run(new ZJobDefenceUnsealingUpdate())).unsealingInProgress);

                // The update after the unsealing time completes it; the job answers with the update that follows.
                bed.profile.defence.unsealing.startTime -= TimeSpan.FromMinutes(31);
                Assert.False(Answer<ZProfileEventDefenceUnsealingUpdated>(Run(new ZJobDefenceUnsealingUpdate())).unsealingInProgress);
                // The completion event is read from the bed, since the job answers with the update
                // that follows it; it carries the unsealed map.
                var unsealed = Assert.Single(bed.Events<ZProfileEventDefenceUnsealingCompleted>()).mapUnsealed;

                Run(new ZJobDefenceDataUpdate<ZProfileEventDefenceMapUnsealedSet>(new ZProfileCmdDefenceMapUnsealedSet { slotIndex = 0, unsealedMap = unsealed }));
                // Setting the map into slot 0 replaces the base map there with the unsealed one.
                Assert.Equal(unsealed.id, bed.profile.defence.inventory[0].map.id);
            }
        }

        [Fact]
        public void TheDefenceScreensSealedMapIsDraggedToUnsealingAndStartedForGold()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                // 500 gold; the start of the unsealing below leaves 450.
                bed.profile.consumables.gold = 500;
                bed.profile.defence.sealedMaps.Add(new ZDefenceMapSealedSettings { id = "m1", rarity = 1 });
                var general = ZSettingsManager.instance.GetSettings<ZDefenceGeneralSettings>();
                var unsealed = new ZDefenceMapUnsealedSettings { id = "u1", rarity = 1, roomId = new FenriNo.Settings.Core.ZGameplayId { value = "room_2" }, currentDurability = 4, initialDurability = 4 };
                for (var i = 0; i < 3; i++)
                {
                    // Slot 2 holds a room_2 map, the spare that is later dragged onto a defence
                    // slot.
                    bed.profile.defence.inventory.Add(new ZProfileDataDefenceMapUnsealedSlot { index = i, map = i < 2 ? general.CreateBaseMap() : unsealed });
                }
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemDefence());
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);

                // The pile of common maps shows the map, which a finger drags onto the unsealing slot.
                var ui = ZUiManager.instance;
                Transform screen = ui.ShowScreen("defence_screen").transform;
                Assert.Equal("1", screen.Find("sealed_common/_countText").GetComponent<Text>().text);
                var map = screen.Find("sealed_common/_mapParent").GetComponentInChildren<ZUiDefenceMapSealedWidget>();
                // No event system is given. The hovered list stands for what lies under the
                // finger, and the drag handlers are called directly.
                var drop = new UnityEngine.EventSystems.PointerEventData(null);
                drop.hovered.Add(screen.Find("_slotUnsealingWidget").gameObject);
                map.OnBeginDrag(drop);
                map.OnEndDrag(drop);
                // The wait goes on the bed's profile, so it passes only once the command reached
                // the defence system.
                Assert.True(EngineLoop.RunUntil(() => bed.profile.defence.unsealing.unsealingMap != null, _maxFrames));
                Assert.Empty(bed.profile.defence.sealedMaps);

                screen.Find("_slotUnsealingWidget/_startUnsealingButton").GetComponent<Button>().onClick.Invoke();
                Assert.True(EngineLoop.RunUntil(() => bed.profile.defence.unsealing.isExecuting, _maxFrames));
                Assert.Equal(450, bed.profile.consumables.gold);

                // The spare slot's map dropped on a defence slot replaces its base map, which does not move.
                var spare = screen.Find("inventory_2/_mapParent").GetComponentInChildren<ZUiDefenceMapUnsealedWidget>();
                // The same pointer data is reused with a new target under the finger.
                drop.hovered[0] = screen.Find("defence_0").gameObject;
                spare.OnBeginDrag(drop);
                spare.OnEndDrag(drop);
                Assert.True(EngineLoop.RunUntil(() => bed.profile.defence.inventory[0].map.id == "u1", _maxFrames));
                EngineLoop.Run(10);
                // The spare's inventory slot is left empty, since the base map it replaced stays
                // put.
                Assert.Null(bed.profile.defence.inventory[2].map);
            }
        }

        /// <summary>
        /// A common map of room_1 (as the debug menu and the unsealing give) in a defence slot is
        /// an ordinary map beside the base map: another map dropped on it sends it back to the
        /// inventory slot the new one came from.
        /// </summary>
        [Fact]
        public void ARoomOneMapInADefenceSlotIsNoBaseMapAndGoesBackToTheInventoryWhenReplaced()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                var general = ZSettingsManager.instance.GetSettings<ZDefenceGeneralSettings>();
                // Common maps of room_1 with full durability, built fresh for each id.
                Func<string, ZDefenceMapUnsealedSettings> common = id => new ZDefenceMapUnsealedSettings { id = id, rarity = 1, roomId = new FenriNo.Settings.Core.ZGameplayId { value = "room_1" }, currentDurability = 4, initialDurability = 4 };
                bed.profile.defence.inventory.Add(new ZProfileDataDefenceMapUnsealedSlot { index = 0, map = common("u0") });
                bed.profile.defence.inventory.Add(new ZProfileDataDefenceMapUnsealedSlot { index = 1, map = general.CreateBaseMap() });
                bed.profile.defence.inventory.Add(new ZProfileDataDefenceMapUnsealedSlot { index = 2, map = common("u2") });
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemDefence());
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);

                Transform screen = ZUiManager.instance.ShowScreen("defence_screen").transform;
                var slot0 = screen.Find("defence_0").GetComponent<ZUiDefenceMapSlotDefenceWidget>();
                var slot1 = screen.Find("defence_1").GetComponent<ZUiDefenceMapSlotDefenceWidget>();
                // The room_1 map shows as an ordinary draggable map, and slot 0 shows no base map.
                Assert.True(slot0.mapWidget.isVisible && slot0.mapWidget.isDraggingEnabled);
                Assert.False(slot0.baseMapWidget.isVisible);
                Assert.True(slot1.baseMapWidget.isVisible);

                var drop = new UnityEngine.EventSystems.PointerEventData(null);
                drop.hovered.Add(slot0.gameObject);
                var spare = screen.Find("inventory_2/_mapParent").GetComponentInChildren<ZUiDefenceMapUnsealedWidget>();
                spare.OnBeginDrag(drop);
                spare.OnEndDrag(drop);
                Assert.True(EngineLoop.RunUntil(() => bed.profile.defence.inventory[0].map.id == "u2", _maxFrames));
                EngineLoop.Run(10);
                // The replaced map u0 moves to inventory slot 2, where u2 came from, and no map is
                // destroyed on the way.
                Assert.Equal("u0", bed.profile.defence.inventory[2].map.id);
                Assert.Empty(bed.Events<ZProfileEventDefenceMapDestroyed>());
            }
        }

        [Fact]
        public void LeagueJobsAnswerTheLeagueDataAndShowTheNewRankUntilThePopupHides()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                bed.profile.user.name = "Player";
                bed.profile.progress.level = 3;
                bed.Join(new ZProfileSystemLeague());

                var update = Run(new ZJobLeagueUpdate());
                Assert.True(update.ans.isSuccessful);
                // A fresh update answers with ten league users and puts the player in the league
                // of id 0.
                Assert.Equal(10, update.ans.leagueData.leagueUserSettings.Count);
                Assert.Equal(0, update.ans.leagueData.currentLeagueSettings.id);

                // The league data is handed to the manager by hand, since no lobby loaded it here.
                ZLeagueManager.instance.leagueData = update.ans.leagueData;
                var newRank = new ZJobLeagueShowNewRank(5, 2);
                newRank.Schedule();
                // The job first waits for its popup to show.
                Assert.True(EngineLoop.RunUntil(() => ZUiManager.instance.IsPopupShown("league_new_rank_popup"), _maxFrames));
                // The popup hides itself after its lifetime, and only then the job answers.
                Assert.False(newRank.isFetched);
                Assert.True(EngineLoop.RunUntil(() => newRank.isFetched, _maxFrames));
                Assert.False(ZUiManager.instance.IsPopupShown("league_new_rank_popup"));
            }
        }

        /// <summary>
        /// The claim gives the league's gold at once; a logout while it waits shows no dialog, and after the login
        /// (which reads the gold with it) the results show again and the claim counts it no second time.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AForcedLeagueFinishShowsItsResultsInTheLobbyWhoseClaimGivesTheGoldOnceThenTheLeaguesDialog(bool reLoginBeforeTheClaim)
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                bed.profile.user.name = "Player";
                bed.profile.progress.level = 1;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemLeague());
                var ui = ZUiManager.instance;
                // A gold changes controller is created before the login, so it exists while the
                // claim changes the gold.
                new GameObject("consumables_changes").AddComponent<ZUiGoldChangesController>();
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                ui.ShowScreen("lobby_screen");
                // Showing the lobby loads the league data; the force finish below needs it.
                Assert.True(EngineLoop.RunUntil(() => ZLeagueManager.instance.leagueData != null, _maxFrames));

                // The debug menu's force finish: with no orbs, among the last of the wooden league, its low reward.
                Run(new ZJobLeagueUpdate(true));
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.leagueFinishPopup), _maxFrames));
                Transform finish = ui.GetPopup(ZUiPopupKey.leagueFinishPopup).transform;
                if (reLoginBeforeTheClaim)
                {
                    // The logout hides the results unclaimed: no dialog until the login's lobby shows them again.
                    ZObjectExtEvent.SendEvent(bed, "logout");
                    ui.HidePopup(ZUiPopupKey.leagueFinishPopup);
                    ui.HideScreen();
                    // Assert.False checks that no dialog came within 60 frames after the logout.
                    Assert.False(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.dialogPopup), 60));
                    // The second login hands the client a fresh clone of the bed's profile.
                    ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                    ui.ShowScreen("lobby_screen");
                    Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.leagueFinishPopup), _maxFrames));
                    finish = ui.GetPopup(ZUiPopupKey.leagueFinishPopup).transform;
                }
                finish.Find("_claimButton").GetComponent<Button>().onClick.Invoke();
                Assert.Equal(50, bed.profile.consumables.gold);
                // Both the bed's profile and the client's consumables manager hold 50 gold. In the
                // re-login case that is still one claim's gold, not two.
                Assert.Equal(50, ZConsumablesManager.instance.goldValue);

                // Not promoted: the wooden league's dialog.
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.dialogPopup), _maxFrames));
                // The dialog is identified by its dialog id, not by its text.
                Assert.Equal("dialog_league_lost_wooden", ui.GetPopup(ZUiPopupKey.dialogPopup).GetComponent<ZUiDialogPopupController>().dialogId);
            }
        }

        [Fact]
        public void UpgradeJobsCostTheGoldRunTheTimeAndCompleteForGemsIntoTheNextGrade()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                bed.profile.consumables.gold = 500;
                bed.profile.consumables.gems = 100;
                // Three slime chips and grade 1, so the screen offers grade 2.
                bed.profile.consumables.chips["slime"] = 3;
                bed.profile.upgrades.grades["slime"] = 1;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemUpgrades());
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);

                // The room objects' upgrades screen shows the slime's next grade with its price;
                // its button opens the info popup, whose start button starts the upgrade.
                var ui = ZUiManager.instance;
                ui.ShowScreen("upgrade_room_objects_screen");
                Transform slime = ui.GetScreen("upgrade_room_objects_screen").transform.Find("slime");
                // The price of 100 matches the drop from 500 to 400 gold awaited below.
                Assert.Equal("100", slime.Find("_priceText").GetComponent<Text>().text);
                slime.Find("_startUpgradeButton").GetComponent<Button>().onClick.Invoke();
                Assert.True(ui.IsPopupShown("upgrade_info_popup"));
                ui.GetPopup("upgrade_info_popup").transform.Find("_startButton").GetComponent<Button>().onClick.Invoke();
                // The wait is on the bed's gold, which proves the start command reached the
                // upgrades system.
                Assert.True(EngineLoop.RunUntil(() => bed.profile.consumables.gold == 400, _maxFrames));
                Assert.False(ui.IsPopupShown("upgrade_info_popup"));

                // The update job names the upgrade by its next-grade id, "slime_2".
                Answer<ZProfileEventUpgradeUpdated>(Run(new ZJobUpgradeUpdate("slime_2")));
                Assert.True(ZNewGlob<ZUpgradesManager>.instance.IsExecuting(ZUpgradeGroup.Objects));

                // The gem price is read while the upgrade still runs, before the complete job ends
                // it.
                var gems = ZNewGlob<ZUpgradesManager>.instance.GetUpgradeProgress("slime_2").gemsToComplete;
                Assert.True(Run(new ZJobUpgradeComplete("slime_2")).ans.isSuccessful);
                Assert.Equal(100 - gems, bed.profile.consumables.gems);
                // Completing for gems raises the slime from grade 1 to 2 and leaves no upgrade
                // running in the objects group.
                Assert.Equal(2, bed.profile.upgrades.grades["slime"]);
                Assert.False(ZNewGlob<ZUpgradesManager>.instance.IsExecuting(ZUpgradeGroup.Objects));
            }
        }
    }
}
