/*
 * Drives a fire ball obstacle that travels in a straight line and removes itself once it meets
 * something. Each Turn does one of three things: it attacks the cell in front, attacks its own
 * cell if an object recorded in the previous PostTurn has moved onto it, or moves to the cell
 * chosen by the search path module. PostTurn ages the ball, removes it after its turn limit and
 * records the objects standing on the next target cell. DeleteObject is the single exit path, and
 * it clears isAlive, which later checks read to avoid removing the ball twice.
 */
using System;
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
    public class ZObstacleFireBall : ZObstacleBase<ZObstacleFireBallSettings>, ZITurnable
    {
        /// <summary>
        /// Lifetime counted in active PostTurn calls, and _currentTurn must exceed it, so the 16th
        /// one (16 &gt; 15) removes the ball.
        /// </summary>
        private int _liveTurnCount = 15;

        private ZDirection _moveDirection;

        /// <summary>
        /// Objects seen on the next target cell during the last PostTurn; Turn attacks the ball's
        /// own cell if any of them has since arrived there.
        /// </summary>
        private List<ZRoomObject> _targetObjects;

        /// <summary>
        /// After a move, any object on the new cell whose type is one of these, or derives from
        /// one, ends the ball's flight.
        /// </summary>
        private static List<Type> _objectsToDestroy = new List<Type>()
        {
            { typeof(ZHero) },
            { typeof(ZMonsterBase) },
            { typeof(ZDecorationBase) },
            { typeof(ZObstacleChest) },
            { typeof(ZObstacleVase) },
            { typeof(ZObstacleExit) },
            { typeof(ZObstacleFireBallCanon) },
            { typeof(ZPortal) }
        };

        /// <summary>
        /// Cell types compared with the target cell's type after a move; a match removes the ball.
        /// </summary>
        private static List<Type> _cellsToDestroy = new List<Type>()
        {
            { typeof(ZRoomCellGate) },
            { typeof(ZRoomCellWall) }
        };
        
        private int _currentTurn;
        public int turnInitiative { get; private set; }

        public int postTurnInitiative { get; private set; }
        
        public bool isAlive { get; private set; }

        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);
            
            AddModule(new ZMovableAreaModule(ZMoveType.Straight));
            AddModule(new ZAttackableAreaModule(ZAttackType.Straight));
            AddModule(new ZAttackModule(_settings.attack.value, ZAttackModuleUtility.GetHeroAndMonstersAttackableTargets()));
            AddModule(new ZSearchPathModule(ZMoveModuleUtility.GetDefaultMoveTargets(), true));

            turnInitiative = ZTurnInitiativeValue.obstaclesInitiative;
            postTurnInitiative = ZPostTurnInitiativeValue.obstaclesInitiative;
            
            _currentTurn = 0;

            isAlive = true;

            _moveDirection = _settings.rotation;
            transform.rotation = _moveDirection;
            _targetObjects = new List<ZRoomObject>();
        }

        public void Turn(ref ZTurnContext turnContext)
        {
            var hero = turnContext.GetHero();
            var events = new List<ZIEvent>();

            if (isActive == true)
            {
                // A target straight ahead takes priority: the ball strikes it and is removed
                // without moving.
                var attackCell = this.GetAttackCell();

                if (attackCell != null)
                {
                    var damageEvents = GetComponent<ZAttackModule>().Atack(attackCell);
                    events.AddRange(damageEvents);

                    events.AddRange(DeleteObject());
                }
                else
                {
                    var isDeleted = false;
                    var roomObjects = transform.currentCell.GetRoomObjects();
                    // Each recorded object found on the ball's own cell triggers an attack on that
                    // cell; the deletion follows once, after the loop.
                    for (int i = 0; i < roomObjects.Count; ++i)
                    {
                        var roomObject = roomObjects[i];
                        if (roomObject != null && _targetObjects.Contains(roomObject))
                        {
                            var damageEvents = GetComponent<ZAttackModule>().Atack(transform.currentCell);
                            events.AddRange(damageEvents);
                            isDeleted = true;
                        }
                    }

                    if (isDeleted)
                    {
                        events.AddRange(DeleteObject());
                    }
                    else
                    {
                        var searchPathModule = GetComponent<ZSearchPathModule>();

                        // A null target cell means there is nowhere to go, so the ball is removed
                        // in place.
                        ZRoomCellBase targetCell = searchPathModule.FindTargetCell(hero);
                        if (targetCell != null)
                        {
                            events.AddIfNotNull(transform.Move(targetCell));

                            // The move happens first and removal is checked on the new cell, so
                            // both the move event and the destroy event reach the turn context.
                            if (_cellsToDestroy.FindIndex(x => targetCell.GetType().IsAssignableFrom(x)) >= 0)
                            {
                                events.AddRange(DeleteObject());
                            }

                            // Skips the object check when the cell check already removed the ball,
                            // so DeleteObject runs at most once here; the break stops at the first
                            // matching object.
                            if (isAlive == true)
                            {
                                var objects = targetCell.GetRoomObjects();
                                if (objects != null && objects.Count > 0)
                                {
                                    foreach (var roomObject in objects)
                                    {
                                        if (_objectsToDestroy.FindIndex(x => x.IsAssignableFrom(roomObject.GetType())) >= 0)
                                        {
                                            events.AddRange(DeleteObject());
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            events.AddRange(DeleteObject());
                        }
                    }
                }


                turnContext.AddGpEvents(events);
            }
        }

        public void PostTurn(ref ZTurnContext turnContext)
        {
            var events = new List<ZIEvent>();

            if (isActive == true)
            {
                // The counter advances only while active, so inactive turns do not age the ball.
                ++_currentTurn;

                if (isAlive == true && _currentTurn > _liveTurnCount)
                {
                    events.AddRange(DeleteObject());
                }

                // Runs even when the lifetime check has just removed the ball; a null target cell
                // leaves an empty list, so Turn's object check then matches nothing.
                var searchPathModule = GetComponent<ZSearchPathModule>();
                var hero = turnContext.GetHero();
                var targetCell = searchPathModule.FindTargetCell(hero);
                _targetObjects = targetCell != null ? targetCell.GetRoomObjects() : new List<ZRoomObject>();

                turnContext.AddGpEvents(events);
            }
        }

        /// <summary>
        /// Builds the destroy event before Dispose and clears isAlive; it is public so the canon
        /// can remove a ball it has just created.
        /// </summary>
        public List<ZIEvent> DeleteObject()
        {
            var events = ZGpEventFactory.ConstructDestroyEvent(this, 0.0f);
            isAlive = false;
            Dispose();
            return events;
        }
    }
}
