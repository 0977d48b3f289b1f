/*
 * Lists of the exact room-object types a mover may share a cell with, in the form that
 * ZSearchPathModule's constructor takes; there, each occupant's GetType() must appear in the list.
 */
using System;
using System.Collections.Generic;
using FenriNo.Gameplay.Logic.Core;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.Utility
{
    public class ZMoveModuleUtility
    {
        public static List<Type> GetDefaultMoveTargets()
        {
            return new List<Type>()
            {
                typeof(ZObstacleFireTrap),
                typeof(ZObstacleThornTrap),
                typeof(ZObstaclePoison),
                typeof(ZObstacleFireBall), 
            };
        }
        
        /// <summary>
        /// The four default types plus ZPortal and ZObstacleExit.
        /// </summary>
        public static List<Type> GetHeroMoveTargets()
        {
            return new List<Type>()
            {
                typeof(ZObstacleFireTrap),
                typeof(ZObstacleThornTrap),
                typeof(ZObstaclePoison),
                typeof(ZObstacleFireBall), 
                typeof(ZPortal), 
                typeof(ZObstacleExit), 

            };
        }

        /// <summary>
        /// The four default types plus ZHero, so a cell holding the hero can count as passable.
        /// </summary>
        public static List<Type> GetDefaultAndHeroMoveTargets()
        {
            return new List<Type>()
            {
                typeof(ZHero),
                typeof(ZObstacleFireTrap),
                typeof(ZObstacleThornTrap),
                typeof(ZObstacleFireBall), 
                typeof(ZObstaclePoison), 
            };        
        }
    }
}
