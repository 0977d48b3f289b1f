using System.Collections.Generic;
using System.Linq;
using System;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Progress.Server.Profile;
using FenriNo.AppLogic.Pvp.Server.Profile;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Server.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events.Bonus;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Settings.Ext;
using FenriNo.Gameplay.Controller;
using FenriNo.Gameplay.Job;
using FenriNo.Gameplay.Logic;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Gameplay.View.Hero;
using FenriNo.Profile;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Tests.Profile;
using JalriNor.Global;
using JalriNor.Network.Client;
using JalriNor.Skeleton;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Gameplay
{
    [Collection("EngineLoop")]
    public class ZGameplayRunTests
    {
        /// <summary>
        /// A lost spin after the run: the spin handler draws a result above the chance.
        /// </summary>
        [Fact]
        public void ALostSpinReportsAResultAboveItsChance()
        {
            EngineLoop.Reset();
            var spins = new ZSpinRecorder();
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventSpinDone>(spins);
            Assert.NotNull(ZNewGlob<ZSpinHandler>.instance);

            FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay").Publish(new ZGpCmdSpin { gameplayModeType = ZGameplayModeType.Raide, probability = 0.3f, expectedResult = false });

            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventSpinDone>(spins);
            Assert.False(spins.done.Single().isSuccessful);
            Assert.True(spins.done.Single().result > 0.3f);
        }

        private class ZSpinRecorder : ZIEventHandler<ZGpEventSpinDone>
        {
            public readonly List<ZGpEventSpinDone> done = new List<ZGpEventSpinDone>();

            public void Handle(ZGpEventSpinDone message)
            {
                done.Add(message);
            }
        }

        /// <summary>
        /// A raid on the shipped dungeon from ZJobGameStart to the result screen: swipes on the
        /// screen move the hero through ZJobHeroMove and ZJobHeroRotate, the HUD's blizzard button
        /// with none held opens the not-enough popup, its hammer button pressed and cancelled gives
        /// the power-up back, pressed again it spends one on the pressed slime, and ZJobHeroFinishGame ends the run. The result screen
        /// spins for the rewards (a certain chance here), which reach the profile; OK goes to the
        /// ritual screen with the orb won, and its back button to the lobby.
        /// </summary>
        [Fact]
        public void ARunFromTheGameStartToTheResultScreen()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                bed.profile.hero.grade = 1;
                bed.profile.progress.level = 1;
                bed.profile.consumables.powerUps[ZGpPowerUpType.Hammer] = 1;
                bed.profile.dungeon.baseOrbProbability.probability = 1f;
                // The orb slots of a new player.
                bed.profile.ritual.orbsContainer.AddSlots(8);
                bed.profile.ritual.slotIds.AddRange(new[] { 0, 1 });
                bed.profile.ritual.orbInventory.slotIds.AddRange(new[] { 2, 3, 4, 5, 6, 7 });
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemPvp(), new ZProfileSystemProgress(), new ZProfileSystemRitual(), new FenriNo.AppLogic.Chest.Server.Profile.ZProfileSystemChest());
                ZProfileManager.instance.Set(bed.profile);
                // The objects of the game scene: the gameplay's command handlers and the network
                // object, through which the lobby's leaderboard put goes out.
                Assert.NotNull(ZNewGlob<FennoDorSessionManager>.instance);
                Assert.NotNull(ZNewGlob<ZSpinHandler>.instance);
                var network = new GameObject("network");
                network.SetActive(false);
                var transport = new GameObject("socket_transport");
                transport.transform.SetParent(network.transform);
                network.AddComponent<ZNetworkManager>().currentTransport = transport.AddComponent<ZNetworkSocketTransport>();
                network.SetActive(true);
                var entered = new Recorder<ZGpEventHeroRoomEntered>();
                var finished = new Recorder<ZGpEventGameFinished>();
                var targets = new Recorder<ZGpEventGpPowerUpAvailableTargetsCalculated>();

                var modeSettings = new ZGameplayModeSettings
                {
                    type = ZGameplayModeType.Raide,
                    opponent = new ZOpponentSettings { id = string.Empty, name = "WildSmith31", level = 1, power = 100 },
                    dungeonSettings = ZSettingsManager.instance.GetSettings<ZDungeonSettings>("dungeon_1")
                };
                modeSettings.dungeonSettings.starsSettings.orbProbability[3] = 1f;
                var start = new ZJobGameStart(modeSettings, 0);
                start.Schedule();
                Run(() => start.isFetched);
                Assert.True(start.ans.isSuccessful);
                Assert.True(ZUiManager.instance.IsScreenShown("game_screen"));
                // The HUD shows the dungeon's gold, given with the game screen.
                Assert.Equal("100", ZUiManager.instance.GetFrame(ZUiFrameKey.gameHudFrame).transform.Find("_goldWidget/_valueText").GetComponent<UnityEngine.UI.Text>().text);

                FenriNo.Example.Program.Swipe(Vector2.up);
                Run(() => entered.events.Any(x => x.roomIndex == 1), () => FenriNo.Example.Program.Swipe(Vector2.up));
                // The HUD's power-up buttons, pressed and let go.
                var hud = ZUiManager.instance.GetFrame("game_hud_frame").GetComponent<FenriNo.Menu.Frames.ZUiGameplayHudFrameController>();
                Action<ZGpPowerUpType> press = type =>
                {
                    var widget = hud.powerUpWidgets.Single(x => x.powerUpType == type);
                    widget.OnPointerDown(null);
                    widget.OnPointerUp(null);
                };
                press(ZGpPowerUpType.Blizzard);
                Run(() => ZUiManager.instance.IsPopupShown("not_enough_power_ups_popup"));
                ZUiManager.instance.GetPopup("not_enough_power_ups_popup").transform.Find("_closeButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
                Run(() => hud.powerUpWidgets.All(x => x.isInteractable));
                // A hammer pressed and cancelled comes back to the profile; its pick and cancel are sent.
                var hammer = new List<string>();
                hud.SubscribeEvent("hammer_activated", x => hammer.Add(x.eventName));
                hud.SubscribeEvent("hammer_deactivated", x => hammer.Add(x.eventName));
                press(ZGpPowerUpType.Hammer);
                Run(() => targets.events.Any());
                Assert.Equal(0, bed.profile.consumables.powerUps[ZGpPowerUpType.Hammer]);
                hud.powerUpWidgets.Single(x => x.powerUpType == ZGpPowerUpType.Hammer).transform.Find("_cancelButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
                Run(() => hud.powerUpWidgets.All(x => x.isInteractable));
                Assert.Equal(1, bed.profile.consumables.powerUps[ZGpPowerUpType.Hammer]);
                Assert.Equal(new[] { "hammer_activated", "hammer_deactivated" }, hammer);
                var used = new Recorder<ZGpEventGpPowerUpUsed>();
                press(ZGpPowerUpType.Hammer);
                // The monsters it may hit are aimed at once the targets come.
                Run(() => targets.events.Count == 2);
                EngineLoop.Run(2);
                Press(ZDungeonViewFactory.instance.current.activeRoom.GetObjects<ZMonsterBaseViewController>().First(x => x.settings is ZMonsterSlimeSettings));
                Run(() => used.events.Any());
                used.Dispose();
                Assert.Equal(0, bed.profile.consumables.powerUps[ZGpPowerUpType.Hammer]);

                Run(() => ZUiManager.instance.IsScreenShown(ZJobGameFinish.resultScreen), () => FenriNo.Example.Program.Swipe(Vector2.up));
                // The result screen shows what was won.
                EngineLoop.Run(300);
                var shown = ZUiManager.instance.shownScreen.GetComponentsInChildren<UnityEngine.UI.Text>(true);
                Assert.Equal("100", shown.First(x => x.gameObject.name == "_goldText").text);
                Assert.Equal("15", shown.First(x => x.gameObject.name == "_xpText").text);
                entered.Dispose();
                finished.Dispose();
                targets.Dispose();

                var result = finished.events.Single();
                Assert.True(result.isSuccessful);
                Assert.Equal(100, result.GetGold());
                Assert.Equal(15, result.GetXp());
                Assert.Contains(result.rewards, x => x is ZRewardStarSettings);

                // The spin is won: OK leads to the ritual screen, its back button to the lobby.
                Run(() => Press("result_screen/_okButton"));
                Assert.Equal(100, bed.profile.consumables.gold);
                Assert.Equal(15, bed.profile.progress.xp);
                Assert.Equal(1, bed.profile.pvp.stolenOrbsCount);
                Assert.Equal(1, Assert.Single(bed.profile.ritual.orbsContainer.slots, x => x.orbValue > 0).orbValue);
                Run(() => ZUiManager.instance.IsScreenShown("ritual_screen"));
                Run(() => Press("ritual_screen/_backButton"));
                Run(() => ZUiManager.instance.IsScreenShown("lobby_screen"));
            }
        }

        /// <summary>
        /// The shipped PvE level 4 as the PvE system constructs it, played from ZJobGameStart with
        /// swipes to its chest: the game-finished rewards hold its star and the orbs its settings
        /// give, whichever of its first two rooms the finish reads.
        /// </summary>
        [Fact]
        public void AWonPveLevelPaysItsStarAndItsOrbs()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                bed.profile.hero.grade = 1;
                // The castle's first level, unlocked.
                bed.profile.pve.levelsProgress[4] = -1;
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new FenriNo.AppLogic.Pve.Server.Profile.ZProfileSystemPve());
                ZProfileManager.instance.Set(bed.profile);
                Assert.NotNull(ZNewGlob<FennoDorSessionManager>.instance);
                var finished = new Recorder<ZGpEventGameFinished>();
                bed.Publish(new FenriNo.AppLogic.Pve.Common.Profile.ZProfileCmdPveLevelConstruct { pveLevelNo = 4 });
                var level = bed.Events<FenriNo.AppLogic.Pve.Common.Profile.ZProfileEventPveLevelConstructed>().Last().gameplayModeSettings;
                Assert.Equal(ZGameplayModeType.Pve, level.type);

                var start = new ZJobGameStart(level, 0);
                start.Schedule();
                Run(() => start.isFetched);
                Run(() => finished.events.Any(), () => FenriNo.Example.Program.Swipe(Vector2.up));
                finished.Dispose();

                var result = finished.events.Single();
                Assert.True(result.isSuccessful);
                Assert.Equal(1, Assert.Single(result.rewards.OfType<ZRewardStarSettings>()).count);
                Assert.Equal(5, Assert.Single(result.rewards.OfType<FenriNo.AppLogic.Ritual.Common.Reward.ZRewardOrbSettings>()).value);
            }
        }

        /// <summary>
        /// Presses the button at a path of the shown screen if it can be pressed.
        /// </summary>
        private static bool Press(string path)
        {
            var found = ZUiManager.instance.shownScreen.transform.Find(path.Substring(path.IndexOf('/') + 1));
            var button = found != null ? found.GetComponent<UnityEngine.UI.Button>() : null;
            if (button == null || !button.isActiveAndEnabled || !button.interactable)
            {
                return false;
            }
            button.OnPointerClick(null);
            return true;
        }

        /// <summary>
        /// What the engine does for a mouse press over the view's collider.
        /// </summary>
        private static void Press(Component view)
        {
            var listener = view.GetComponentInChildren<ZRoomItemEventListener>();
            typeof(ZRoomItemEventListener).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(listener, null);
        }

        /// <summary>
        /// The session works commands out on its own thread, so frames run until done holds; again
        /// is done each 60 frames meanwhile.
        /// </summary>
        private static void Run(Func<bool> done, Action again = null)
        {
            var errors = new List<string>();
            Application.LogCallback log = (message, stackTrace, type) =>
            {
                if (type == LogType.Exception)
                {
                    errors.Add(stackTrace);
                }
            };
            Application.logMessageReceived += log;
            var deadline = DateTime.UtcNow.AddSeconds(20);
            for (int frame = 1; !done(); frame++)
            {
                Assert.True(DateTime.UtcNow < deadline && errors.Count == 0, string.Join("\n", errors));
                EngineLoop.Step();
                if (again != null && frame % 60 == 0)
                {
                    again();
                }
            }
            Application.logMessageReceived -= log;
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }

        private class Recorder<T> : ZIEventHandler<T>, IDisposable where T : ZIEvent
        {
            public readonly List<T> events = new List<T>();

            public Recorder()
            {
                ZEventBus.GetBus("gameplay").RegisterHandler<T>(this);
            }

            public void Handle(T message)
            {
                events.Add(message);
            }

            public void Dispose()
            {
                ZEventBus.GetBus("gameplay").UnRegisterHandler<T>(this);
            }
        }
    }
}
