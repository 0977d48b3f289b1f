/*
 * Builds the lists of exact room-object types that count as attack targets, returning a new list
 * on each call so callers may change theirs.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.Utility
{
    public static class ZAttackModuleUtility
    {
        public static List<Type> GetHeroAttackableTargets()
        {
            return new List<Type>()
            {
                typeof(ZHero),
            };
        }

        /// <summary>
        /// The hero, the five monster kinds, and the vase, barrel and bulb obstacles.
        /// </summary>
        public static List<Type> GetHeroAndMonstersAttackableTargets()
        {
            return new List<Type>()
            {
                typeof(ZHero),
                typeof(ZMonsterOrk),
                typeof(ZMonsterSlime),
                typeof(ZMonsterVader),
                typeof(ZMonsterOctopus),
                typeof(ZMonsterPoisonSlime),
                typeof(ZObstacleVase),
                typeof(ZObstacleBarrel),
                typeof(ZObstacleBulb),
            };
        }
        
        /// <summary>
        /// The five monster kinds plus breakable obstacles, including chest and map, which the
        /// hero-and-monsters list leaves out; the hero is not in this list.
        /// </summary>
        public static List<Type> GetMonstersAttackableTargets()
        {
            return new List<Type>()
            {
                typeof(ZMonsterOrk),
                typeof(ZMonsterSlime),
                typeof(ZMonsterVader),
                typeof(ZMonsterOctopus),
                typeof(ZMonsterPoisonSlime),
                typeof(ZObstacleChest),
                typeof(ZObstacleMap),
                typeof(ZObstacleVase), 
                typeof(ZObstacleBarrel), 
                typeof(ZObstacleBulb),
            };
        }
    }
}
