/*
 * Tests the dungeon rules on a two-room ZGpTestDungeon. Each test places room objects with At,
 * drives the hero by Swipe or by publishing a command, and checks the events that call returns
 * along with the session's state. Each dungeon is disposed through using var. ClearBothRooms
 * brings a dungeon to the point where the last monster has left its exit or chest, so the two
 * run-ending tests differ only in mode.
 */
using System.Linq;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Bonus;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Gameplay.Common.Settings.Ext;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Gameplay;
using Xunit;
using static FenriNo.Tests.Gameplay.ZGpTestDungeon;

namespace FenriNo.Tests.Gameplay
{
    [Collection("EngineLoop")]
    public class ZGameplayRulesTests
    {
        [Fact]
        public void SwipeIntoAWallRaisesHeroCannotMoveAndLeavesTheHeroInPlace()
        {
            // Both rooms are empty; a swipe down from the hero's place at (2,1) hits the wall, so
            // its position stays (2,1).
            using var dungeon = new ZGpTestDungeon(ZGameplayModeType.Raide, 6, new ZRoomObjectBaseSettings[0], new ZRoomObjectBaseSettings[0]);

            var events = dungeon.Swipe(ZDirection.Down);

            Assert.Contains(events, x => x is ZGpEventHeroCannotMove);
            Assert.Equal(new ZVector3(2, 1, 0), dungeon.session.hero.transform.positionInRoom);
        }

        /// <summary>
        /// A fireball moves one cell straight on: its potential move is the cell ahead of it.
        /// </summary>
        [Fact]
        public void AFireballsPotentialMoveIsTheOneCellAheadInItsDirection()
        {
            var fireball = At<ZObstacleFireBallSettings>(3, 3);
            fireball.rotation = ZDirection.Left;
            // Facing Left, the fireball's step lowers x by one: (3,3) becomes (2,3), its only
            // potential move.
            using var dungeon = new ZGpTestDungeon(ZGameplayModeType.Raide, 6, new ZRoomObjectBaseSettings[] { fireball }, new ZRoomObjectBaseSettings[0]);

            var ball = dungeon.session.dungeon.rooms[0].FindObjectInRoom().OfType<FenriNo.Gameplay.Logic.Dungeon.ZObstacleFireBall>().Single();
            var moves = ball.GetComponent<FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.ZMovableAreaModule>().GetPotentialMoves(ball.transform.positionInRoom);

            Assert.Equal(new ZVector3(2, 3, 0), Assert.Single(moves).roomPosition);
        }

        [Fact]
        public void AMonsterKillingTheHeroEndsTheGameUnsuccessfully()
        {
            // Built with 1 where the other tests pass 6, and with an ork at (3,2); one swipe up
            // then brings a hit of 1, the hero's destruction and a finish that is not successful.
            using var dungeon = new ZGpTestDungeon(ZGameplayModeType.Raide, 1, new ZRoomObjectBaseSettings[] { At<ZMonsterOrkSettings>(3, 2) }, new ZRoomObjectBaseSettings[0]);

            var events = dungeon.Swipe(ZDirection.Up);

            Assert.Equal(1, events.OfType<ZGpEventHeroDamageGot>().Single().damage);
            Assert.Contains(events, x => x is ZGpEventHeroDestroyed);
            Assert.False(events.OfType<ZGpEventGameFinished>().Single().isSuccessful);
        }

        [Fact]
        public void KillingTheRoomsLastMonsterOpensTheGatesThroughWhichTheHeroEntersTheNextRoom()
        {
            // Room 0's only monster stands at (2,2), straight above the hero at (2,1); room 1's
            // ork at (3,3) is off the hero's column.
            using var dungeon = new ZGpTestDungeon(ZGameplayModeType.Raide, 6, new ZRoomObjectBaseSettings[] { At<ZMonsterOrkSettings>(2, 2) }, new ZRoomObjectBaseSettings[] { At<ZMonsterOrkSettings>(3, 3) });

            var events = dungeon.Swipe(ZDirection.Up);

            // Killing it opens both sides of the passage: room 0's top gate and room 1's bottom
            // gate.
            Assert.Contains(events, x => x is ZGpEventGateOpened gate && gate.roomIndex == 0 && gate.borderType == ZBorderType.Top);
            Assert.Contains(events, x => x is ZGpEventGateOpened gate && gate.roomIndex == 1 && gate.borderType == ZBorderType.Bottom);
            // Three more swipes up cross the rest of room 0; the fourth enters room 1.
            for (int step = 0; step < 3; step++)
            {
                dungeon.Swipe(ZDirection.Up);
            }
            Assert.Contains(dungeon.Swipe(ZDirection.Up), x => x is ZGpEventHeroRoomEntered entered && entered.roomIndex == 1);
            Assert.Equal(1, dungeon.session.hero.currentRoomIndex);
        }

        [Fact]
        public void AnExploreRunEndsWhenTheHeroStepsOntoTheExitLeftByTheLastMonster()
        {
            using var dungeon = ClearBothRooms(ZGameplayModeType.Explore);

            var events = dungeon.Swipe(ZDirection.Up);

            Assert.Contains(events, x => x is ZGpEventHeroMoved);
            Assert.True(events.OfType<ZGpEventGameFinished>().Single().isSuccessful);
        }

        [Fact]
        public void AFightRunEndsWhenTheHeroBreaksTheChestLeftByTheLastMonster()
        {
            using var dungeon = ClearBothRooms(ZGameplayModeType.Pve);

            var events = dungeon.Swipe(ZDirection.Up);

            // No HeroMoved here: the hero stays in place and breaks the chest ahead of it, where
            // in Explore it steps onto the exit.
            Assert.DoesNotContain(events, x => x is ZGpEventHeroMoved);
            Assert.True(events.OfType<ZGpEventGameFinished>().Single().isSuccessful);
            // A won PvE level pays the stars settings' xp for a win (where the factory puts the level's xp).
            Assert.Equal(15, events.OfType<ZGpEventGameFinished>().Single().GetXp());
        }

        [Fact]
        public void AHammerKillsTheChosenMonsterAndOpensTheGates()
        {
            using var dungeon = new ZGpTestDungeon(ZGameplayModeType.Raide, 6, new ZRoomObjectBaseSettings[] { At<ZMonsterSlimeSettings>(3, 3) }, new ZRoomObjectBaseSettings[0]);
            // The hammer's targets come from a command too; with one slime in the room there is a
            // single target.
            var targets = dungeon.Publish(new ZGpCmdGpPowerUpGetAvailableTargets { powerUpType = ZGpPowerUpType.Hammer })
                .OfType<ZGpEventGpPowerUpAvailableTargetsCalculated>().Single().targets;

            var events = dungeon.Publish(new ZGpCmdGpPowerUpHammerUse { powerUpType = ZGpPowerUpType.Hammer, targetId = targets.Single() });

            Assert.Contains(events, x => x is ZGpEventMonsterDestroyed destroyed && destroyed.objectId == targets.Single());
            Assert.Contains(events, x => x is ZGpEventGateOpened);
            Assert.Equal(ZGpPowerUpType.Hammer, events.OfType<ZGpEventGpPowerUpUsed>().Last().powerUpType);
        }

        /// <summary>
        /// Kills the ork of each room; the hero then faces what the last one left at (2,3).
        /// </summary>
        private static ZGpTestDungeon ClearBothRooms(ZGameplayModeType mode)
        {
            // Room 1's ork stands at (2,3), on the hero's column; six swipes up must pass without
            // the game finishing, and the seventh kills it and generates the object in its place.
            var dungeon = new ZGpTestDungeon(mode, 6, new ZRoomObjectBaseSettings[] { At<ZMonsterOrkSettings>(2, 2) }, new ZRoomObjectBaseSettings[] { At<ZMonsterOrkSettings>(2, 3) });
            for (int step = 0; step < 6; step++)
            {
                Assert.DoesNotContain(dungeon.Swipe(ZDirection.Up), x => x is ZGpEventGameFinished);
            }
            var generated = dungeon.Swipe(ZDirection.Up).OfType<ZGpEventRoomObjectGenerated>().Single();
            // Explore leaves an exit; any other mode, Pve here, a chest.
            Assert.Equal(mode == ZGameplayModeType.Explore ? typeof(ZObstacleExitSettings) : typeof(ZObstacleChestSettings), generated.settings.GetType());
            return dungeon;
        }
    }
}
