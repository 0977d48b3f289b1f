/*
 * Drives a slime that must face a cell before stepping into it, and that leaves a poison obstacle
 * on each cell it leaves. Turn attacks when GetAttackCell finds a target. Otherwise it asks the
 * path search for the next cell: it moves there if that cell is directly ahead in its current
 * facing, and otherwise spends the turn rotating. A move calls UpdatePoison with the vacated cell,
 * which builds poison settings, creates the obstacle in that cell and reports its generation
 * event. When inactive, only the freeze effect is updated.
 */
using System.Collections.Generic;

using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.Utility;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Ext.Gameplay;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    
    public class ZMonsterPoisonSlime : ZMonsterBase<ZMonsterPoisonSlimeSettings>
    {
        /// <summary>
        /// Holds the poison obstacle created by the latest move. Each move replaces it, so earlier
        /// puddles are no longer referenced from here.
        /// </summary>
        private ZObstaclePoison _posionObstacle;

        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);
            
            AddModule(new ZSearchPathModule(ZMoveModuleUtility.GetDefaultAndHeroMoveTargets(), false));
            AddModule(new ZAttackableAreaModule(ZAttackType.Straight));
            AddModule(new ZAttackModule(_settings.attack.value, ZAttackModuleUtility.GetHeroAttackableTargets()));
            AddModule(new ZMovableAreaModule(ZMoveType.CrossAnyCell));
        }
        
        public override void Turn(ref ZTurnContext turnContext)
        {
            var gpEvents = new List<ZIEvent>();

            var hero = turnContext.GetHero();

            if (isActive)
            {
                if (GetComponent<ZFieldOfViewCheckerModule>().CheckIfInFieldOfView(hero))
                {
                    var attackCell = this.GetAttackCell();

                    if (attackCell != null)
                    {
                        var events = GetComponent<ZAttackModule>().Atack(attackCell);
                        gpEvents.AddRange(events);
                    }
                    else
                    {
                        var targetPathCell = GetComponent<ZSearchPathModule>().FindTargetCell(hero);

                        if (targetPathCell != null)
                        {
                            // Gives the cell directly ahead. For example, a single move of (1,0)
                            // added to position (3,4) gives (4,4).
                            var rotationVector = transform.positionInRoom + transform.rotation.GetSingleMoveByDirection();

                            if (targetPathCell.roomPosition == rotationVector)
                            {
                                // The cell is captured before moving because Move changes
                                // transform.currentCell, and the poison has to go on the cell
                                // being left.
                                var lastCell = transform.currentCell;
                                gpEvents.AddIfNotNull(transform.Move(targetPathCell));
                                gpEvents.AddRangeIfNotNull(UpdatePoison(lastCell));
                            }
                            else
                            {
                                // Reaching a cell that is not straight ahead costs a turn spent
                                // only on rotating.
                                var direction = this.FindRotation(targetPathCell.roomPosition, hero.transform.positionInRoom);
                                gpEvents.AddIfNotNull(transform.Rotate(direction));
                            }
                        }
                    }
                }
            }
            else
            {
                var freezeModule = GetComponent<ZGpEffectModuleFreeze>();
                if (freezeModule != null)
                {
                    freezeModule.Update(ref turnContext);
                }
            }

            turnContext.AddGpEvents(gpEvents);
        }

        public override void PostTurn(ref ZTurnContext turnContext)
        {
            // do nothing
        }

        private List<ZIEvent> UpdatePoison(ZRoomCellBase currentCell)
        {
            var gpEvents = new List<ZIEvent>();

            // Each puddle gets a new id. The components list starts with an attack component at
            // -1, and attack.baseValue is then set from the slime's slimeAttack setting.
            var poisonSettings = new ZObstaclePoisonSettings()
            {
                id = ZGameplayId.newId,
                positionInRoom = currentCell.roomPosition,
                components =
                {
                    new ZAttackComponentSettings() { baseValue = -1 }
                }
            };
            
            poisonSettings.attack.baseValue = _settings.slimeAttack;
            _posionObstacle = (ZObstaclePoison)ZRoomObject.Create(poisonSettings, currentCell);
            // Links the puddle back to the slime that made it.
            _posionObstacle.monster = this;
            
            // The room index is read after the move, from the slime's current cell. A null event
            // is skipped.
            gpEvents.AddIfNotNull(ZGpEventFactory.ConstructGenerationEvent(poisonSettings, transform.currentCell.room.index, id));

            return gpEvents;
        }
    }
    
}
