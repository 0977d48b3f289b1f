using System.Collections.Generic;
using System.Linq;
using System;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Consumables.Server.Profile;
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
        /// The shipped dungeon from ZJobGameStart to the result screen: swipes on the screen move
        /// the hero through ZJobHeroMove and ZJobHeroRotate, the hammer job spends a power-up on
        /// the pressed slime, and ZJobHeroFinishGame ends the run.
        /// </summary>
        [Fact]
        public void ARunFromTheGameStartToTheResultScreen()
        {
            using (var bed = new ProfileTestBed())
            {
                EngineLoop.paced = false;
                bed.profile.hero.grade = 1;
                bed.profile.consumables.powerUps[ZGpPowerUpType.Hammer] = 1;
                bed.Join(new ZProfileSystemConsumables());
                ZProfileManager.instance.Set(bed.profile);
                // The objects of the game scene.
                Assert.NotNull(ZNewGlob<FennoDorSessionManager>.instance);
                var entered = new Recorder<ZGpEventHeroRoomEntered>();
                var finished = new Recorder<ZGpEventGameFinished>();
                var targets = new Recorder<ZGpEventGpPowerUpAvailableTargetsCalculated>();

                var modeSettings = new ZGameplayModeSettings
                {
                    type = ZGameplayModeType.Raide,
                    dungeonSettings = ZSettingsManager.instance.GetSettings<ZDungeonSettings>("dungeon_1")
                };
                var start = new ZJobGameStart(modeSettings, 0);
                start.Schedule();
                Run(() => start.isFetched);
                Assert.True(start.ans.isSuccessful);
                Assert.True(ZUiManager.instance.IsScreenShown("game_screen"));

                FenriNo.Example.Program.Swipe(Vector2.up);
                Run(() => entered.events.Any(x => x.roomIndex == 1), () => FenriNo.Example.Program.Swipe(Vector2.up));
                var hammer = new ZJobGpPowerUpHammerUse();
                hammer.Schedule();
                // The monsters it may hit are aimed at once the targets come.
                Run(() => targets.events.Any());
                EngineLoop.Run(2);
                Press(ZDungeonViewFactory.instance.current.activeRoom.GetObjects<ZMonsterBaseViewController>().First(x => x.settings is ZMonsterSlimeSettings));
                Run(() => hammer.isFetched);
                Assert.True(hammer.ans.isSuccessful);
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
            }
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
