/*
 * Drives a fixed cannon that, on each active Turn, creates a fire ball on the adjacent cell in its
 * settings rotation. If the cannon's own straight attack finds a target, it deals its ball attack
 * value there and removes the new ball in the same turn. Its preparation module advances on every
 * Turn whether or not the cannon is active. While active, PostTurn reports a fire-prepared event.
 * The cannon never dies, because isAlive is always true.
 */
using System.Collections.Generic;

using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.Utility;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Ext.Gameplay;
using FenriNo.Settings.Core;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    public class ZObstacleFireBallCanon : ZObstacleBase<ZObstacleFireBallCanonSettings>, ZITurnable
    {
        private ZDirection _ballDirection;
        private int _ballAttack;

        public int turnInitiative { get; private set; }

        public int postTurnInitiative { get; private set; }

        public bool isAlive { get { return true; } }

        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);

            turnInitiative = ZTurnInitiativeValue.obstaclesInitiative;
            postTurnInitiative = ZPostTurnInitiativeValue.obstaclesInitiative;

            _ballDirection = _settings.rotation;
            _ballAttack = _settings.ballAttack;

            // The second argument is two less than the first: a setting of 5 passes 5 and 3.
            AddModule(new ZPreparationModule(
                _settings.turnCountToGenerateFireBall, 
                _settings.turnCountToGenerateFireBall - 2));
            AddModule(new ZAttackableAreaModule(ZAttackType.Straight));
            AddModule(new ZAttackModule(_ballAttack, ZAttackModuleUtility.GetHeroAndMonstersAttackableTargets()));
        }

        public void Turn(ref ZTurnContext turnContext)
        {
            var events = new List<ZIEvent>();

            if (isActive == true)
            {
                ZObstacleFireBall fireBall;
                // The ball is created before the attack check, so a blocked shot still produces a
                // generation event, followed by the ball's destroy event.
                events.AddIfNotNull(GenerateFireBall(out fireBall));

                var attackCell = this.GetAttackCell();
                if (attackCell != null)
                {
                    var damageEvents = GetComponent<ZAttackModule>().Atack(attackCell);
                    events.AddRange(damageEvents);

                    events.AddRange(fireBall.DeleteObject());
                }
            }

            // This sits outside the isActive check, so the preparation cycle keeps advancing while
            // the cannon is inactive.
            var preparationModule = GetComponent<ZPreparationModule>();

            if (preparationModule != null)
            {
                preparationModule.Turn();
            }

            turnContext.AddGpEvents(events);
        }

        public void PostTurn(ref ZTurnContext turnContext)
        {
            if (isActive == true)
            {
                turnContext.AddGpEvents(new ZGpEventObstacleFireBallCanonFirePrepared() {
                    objectId = _settings.id, roomIndex = transform.currentCell.room.index });
            }
        }

        protected ZIEvent GenerateFireBall(out ZObstacleFireBall fireBall)
        {
            // Spawns one step from the cannon along _ballDirection. The ball gets that same
            // direction as its rotation, a fresh id and the cannon's ball attack.
            var fireBallPosition = transform.positionInRoom + _ballDirection.GetSingleMoveByDirection();
            var fireBallSettings = new ZObstacleFireBallSettings()
            {
                rotation = _ballDirection,
                id = ZGameplayId.newId,
                positionInRoom = fireBallPosition,
                components =
                {
                    { new ZAttackComponentSettings() { baseValue = -1 } },
                },
                attack = { baseValue = _ballAttack }
            };
            fireBall = (ZObstacleFireBall)Create(fireBallSettings, transform.currentCell.room.GetCellByPosition(fireBallPosition));
            // The generation event carries the ball's settings, the room index and the cannon's
            // own id.
            return ZGpEventFactory.ConstructGenerationEvent(fireBallSettings, transform.currentCell.room.index, id);
        }
    }
}
