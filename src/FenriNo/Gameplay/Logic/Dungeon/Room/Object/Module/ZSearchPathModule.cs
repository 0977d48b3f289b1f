/*
 * Chooses the next cell for a room object moving toward the hero. For straight movers,
 * FindTargetCell takes the cell ahead of the current rotation. For other movers it runs ZAStarAux
 * over a rectangle centred on the hero and uses the second path entry; if there is no path, it
 * takes the nearest passable neighbour. IsPassible decides whether a step is allowed, based on the
 * movable area and the types of the objects on both cells, and FuncIsPassable adapts it to the A*
 * callback. _hero and the corner offsets are set inside FindTargetCell and read by FuncIsPassable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.Gameplay.View.Ext;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using JalriNor;
using JalriNor.Model;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
    public class ZSearchPathModule : ZSearchPathModuleBase<ZRoomObject, ZHero>
    {
        /// <summary>
        /// Exact types of objects that may stay on the cells at either end of a step; any other
        /// occupant blocks the step.
        /// </summary>
        private List<Type> _movableRoomObjects;
        /// <summary>
        /// Non-null only while FindTargetCell runs; FuncIsPassable reads it to find the hero's
        /// cell.
        /// </summary>
        private ZHero _hero;
        /// <summary>
        /// Smallest room x and y of the A* window; they are added to window indexes to get room
        /// positions.
        /// </summary>
        private int _cornerX;
        private int _cornerY;
        /// <summary>
        /// When true, steps into or out of the hero's cell are judged by the attack module instead
        /// of by the objects on the cells.
        /// </summary>
        private bool _isTargetCellAttackCounted;

        public ZSearchPathModule(List<Type> movableRoomObjects, bool isTargetCellAttackCounted = true)
        {
            _isTargetCellAttackCounted = isTargetCellAttackCounted;  
            _movableRoomObjects = movableRoomObjects;
        }
        
        /// <summary>
        /// Candidate moves from startPoint, ordered by Distance to the hero so the nearest comes
        /// first.
        /// </summary>
        public List<ZRoomCellBase> GetSortedSteps(ZVector3 startPoint, ZHero hero)
        {
            return roomObject.GetComponent<ZMovableAreaModule>()
                .GetPotentialMoves(startPoint).OrderBy(x => x.roomPosition.Distance(hero.transform.positionInRoom)).ToList();
        }

        public bool IsPassible(ZRoomCellBase targetCell)
        {
            return IsPassible(targetCell, roomObject.transform.currentCell);
        }

        /// <summary>
        /// A step passes only if both cells are floor cells, the target is among the mover's
        /// potential moves from currentCell, and every other object on either cell has a type in
        /// _movableRoomObjects. A null cell gives false.
        /// </summary>
        public bool IsPassible(ZRoomCellBase targetCell, ZRoomCellBase currentCell)
        {
            bool resultIsPassible = false;

            if (targetCell != null && currentCell != null && targetCell is ZRoomCellFloor && currentCell is ZRoomCellFloor)
            {
                if (roomObject.GetComponent<ZMovableAreaModule>().GetPotentialMoves(currentCell).Contains(targetCell))
                {

                    List<ZRoomObject> targetRoomObjects = targetCell.GetRoomObjects();
                    // The mover stands on its own cell, and removing it stops the mover from
                    // blocking its own step.
                    targetRoomObjects.Remove(roomObject);

                    List<ZRoomObject> fromRoomObjects = currentCell.GetRoomObjects();
                    fromRoomObjects.Remove(roomObject);

                    bool resultIsMocable = true;
                    
                    foreach (ZRoomObject targetRoomObject in targetRoomObjects)
                    {
                        if (!_movableRoomObjects.Contains(targetRoomObject.GetType()))
                        {
                            resultIsMocable = false;
                        }
                    }

                    bool resultIsCurrent = true;
                    
                        foreach (ZRoomObject fromRoomObject in fromRoomObjects)
                        {
                            if (!_movableRoomObjects.Contains(fromRoomObject.GetType()))
                            {
                                resultIsMocable = false;
                            }
                        }

                    resultIsPassible = resultIsCurrent && resultIsMocable;
                }
            }

            return resultIsPassible;
        }

        public override ZRoomCellBase FindTargetCell(ZHero hero)
        {
            ZRoomCellBase targetCell = null;
            _hero = hero;
            
            // Straight movers take the cell ahead of their facing without any path search.
            if (roomObject.GetComponent<ZMovableAreaModule>().GetMoveType() == ZMoveType.Straight)
            {
                targetCell = FindTargetCellStraight(roomObject.transform.rotation);
            }
            else
            {
                var targetPosition = FindTargetPositionByAstar(hero);

                if (targetPosition != null)
                {
                    targetCell = roomObject.transform.currentCell.room.GetCellByPosition(targetPosition);
                }
            }

            // Cleared so that no hero is kept between calls.
            _hero = null;
            return targetCell;
        }

        private ZRoomCellBase FindTargetCellStraight(ZDirection direction)
        {
            var positionCell = roomObject.transform.positionInRoom + ZVector3.VectorFromDirection(direction);
            return roomObject.transform.currentCell.room.GetCellByPosition(positionCell);
        }

        private ZVector3 FindTargetPositionByAstar(ZHero hero)
        {
            ZVector3 stepCell = null;
            
            // The window is the hero's position plus or minus fieldOfViewDistance, clamped to 0
            // and to the room's max positions. Example: a hero at (2,6) with distance 3 and max
            // 9,9 gives x 0..5 and y 3..9, a 6 by 7 grid.
            int leftCornerX = hero.transform.positionInRoom.x - hero.fieldOfViewDistance;
            if (leftCornerX < 0)
                leftCornerX = 0;

            int leftCornerY = hero.transform.positionInRoom.y - hero.fieldOfViewDistance;
            if (leftCornerY < 0)
                leftCornerY = 0;

            int rightCornerX = hero.transform.positionInRoom.x + hero.fieldOfViewDistance;
            if (rightCornerX > roomObject.transform.currentCell.room.maxPositionX)
                rightCornerX = roomObject.transform.currentCell.room.maxPositionX;

            int rightCornerY = hero.transform.positionInRoom.y + hero.fieldOfViewDistance;
            if (rightCornerY > roomObject.transform.currentCell.room.maxPositionY)
                rightCornerY = roomObject.transform.currentCell.room.maxPositionY;

            var arrayWidth = rightCornerX - leftCornerX + 1;
            var arrayHeigh = rightCornerY - leftCornerY + 1;

            //all area will be cutted on new array where starting point where our monster was (or was just spawned) is placed
            _cornerX = leftCornerX;
            _cornerY = leftCornerY;


            // Room positions become window indexes by subtracting the corner. With corner (0,3), a
            // mover at (4,8) starts at index (4,5). The window is centred on the hero, not on the
            // mover.
            var startIndex = new ZIndex(roomObject.transform.positionInRoom.x - _cornerX,
                roomObject.transform.positionInRoom.y - _cornerY);

            var finishIndex = new ZIndex(hero.transform.positionInRoom.x - _cornerX,
                hero.transform.positionInRoom.y - _cornerY);

            var steps = ZAStarAux.TryFindPathByMatrix(startIndex, finishIndex, arrayWidth, arrayHeigh, FuncIsPassable);

            // A path with at most one entry gives no step, so the code falls back to the nearest
            // passable neighbour. Otherwise the second entry is the next step, shifted back by the
            // corner: with corner (0,3), (3,5) becomes (3,8).
            if (steps.Length > 1)
            {
                stepCell = new ZVector3(steps[1].x + _cornerX, steps[1].y + _cornerY, 0);
            }
            else
            {
                var cell = GetNextCellInCaseNoStraightWay(hero);

                if (cell != null)
                {
                    stepCell = cell.roomPosition;
                }
            }

            return stepCell;
        }

        private ZRoomCellBase GetNextCellInCaseNoStraightWay(ZHero hero)
        {
            ZRoomCellBase targetCell = null;
            
            List<ZRoomCellBase> sortedSteps = roomObject.GetComponent<ZSearchPathModule>()
                .GetSortedSteps(roomObject.transform.positionInRoom, hero);

            foreach (var cell in sortedSteps)
            {
                if (cell != null && roomObject.GetComponent<ZSearchPathModule>().IsPassible(cell))
                {
                    targetCell = cell;
                    break;
                }
            }

            return targetCell;
        }

        /// <summary>
        /// Edge test for A* over window indexes; both indexes are shifted back to room positions
        /// before any check.
        /// </summary>
        private bool FuncIsPassable(ZIndex firstIndex, ZIndex secondIndex)
        {
            bool result = false;

            //add cornerStarts to get real indexes
            ZRoomCellBase currentCell =
                roomObject.transform.currentCell.room.GetCellByPosition(firstIndex.x + _cornerX, firstIndex.y + _cornerY);

            ZRoomCellBase targetCell =
                roomObject.transform.currentCell.room.GetCellByPosition(secondIndex.x + _cornerX, secondIndex.y + _cornerY);

            // Without this branch, the hero's occupied cell would fail IsPassible unless ZHero is
            // in the movable list. With it, the hero's cell is reachable when the mover could
            // attack across that step.
            if (_isTargetCellAttackCounted)
            {
                if (currentCell != null && currentCell.roomPosition == _hero.transform.positionInRoom)
                {
                    result = roomObject.GetComponent<ZAttackModule>().IsAttackableCell(currentCell, targetCell, false);
                }
                else if (targetCell != null && targetCell.roomPosition == _hero.transform.positionInRoom)
                {
                    result = roomObject.GetComponent<ZAttackModule>().IsAttackableCell(targetCell, currentCell, false);
                }
                else
                {
                    result = roomObject.GetComponent<ZSearchPathModule>().IsPassible(currentCell, targetCell);
                }
            }
            else
            {
                result = roomObject.GetComponent<ZSearchPathModule>().IsPassible(currentCell, targetCell);
            }

            return result;
        }
    }
}
