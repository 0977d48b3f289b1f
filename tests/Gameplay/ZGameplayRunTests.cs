using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Bonus;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Gameplay.Common.Settings.Ext;
using FenriNo.Gameplay.Logic;
using FenriNo.Settings.Core;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using JalriNor.Skeleton;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Gameplay
{
    [Collection("EngineLoop")]
    public class ZGameplayRunTests
    {
        /// <summary>
        /// The shipped two-room dungeon: the hero breaks the vase, kills the ork, goes through the
        /// opened gate, hammers the slime, kills the second ork and breaks the chest it leaves.
        /// </summary>
        [Fact]
        public void AFightThroughTheShippedDungeonEndsWithItsRewards()
        {
            using var dungeon = new ZGpTestDungeon(ZGameplayModeType.Raide);

            Assert.Contains(dungeon.Swipe(ZDirection.Up), x => x is ZGpEventObstacleDestroyed);
            var played = SwipeUpUntil(dungeon, x => x is ZGpEventHeroRoomEntered);
            Assert.Contains(played, x => x is ZGpEventGateOpened);
            var targets = dungeon.Publish(new ZGpCmdGpPowerUpGetAvailableTargets { powerUpType = ZGpPowerUpType.Hammer })
                .OfType<ZGpEventGpPowerUpAvailableTargetsCalculated>().Single().targets;
            Assert.Contains(dungeon.Publish(new ZGpCmdGpPowerUpHammerUse { powerUpType = ZGpPowerUpType.Hammer, targetId = targets.Last() }), x => x is ZGpEventGpPowerUpUsed);

            var finished = SwipeUpUntil(dungeon, x => x is ZGpEventGameFinished).OfType<ZGpEventGameFinished>().Single();

            Assert.True(finished.isSuccessful);
            Assert.Equal(100, finished.GetGold());
            Assert.Equal(15, finished.GetXp());
            Assert.Contains(finished.rewards, x => x is ZRewardStarSettings);
        }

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

        private static List<ZIEvent> SwipeUpUntil(ZGpTestDungeon dungeon, System.Func<ZIEvent, bool> done)
        {
            var played = new List<ZIEvent>();
            for (int swipe = 0; swipe < 8 && !played.Any(done); swipe++)
            {
                played.AddRange(dungeon.Swipe(ZDirection.Up));
            }
            return played;
        }
    }
}
