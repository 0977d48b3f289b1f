/*
 * Creates obstacles from their settings objects and wires the typed settings into each instance.
 * The static Create looks up a factory by the settings object's runtime type name, builds the
 * matching obstacle and calls Init. The generic subclass uses Init to cast and store the settings
 * before running DoInit. DoInit adds the transform module first, and concrete obstacles override
 * it and call base before adding their own modules.
 */
using System;
using System.Collections.Generic;

using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    
    public abstract class ZObstacleBase : ZRoomObject
    {
        /// <summary>
        /// Keys are full names of settings types. A new obstacle type must register its settings
        /// type here, or Create returns null for it.
        /// </summary>
        private static Dictionary<string, Func<ZObstacleBase>> _obstaclesCreators =
            new Dictionary<string, Func<ZObstacleBase>>()
            {
                {typeof(ZObstacleVaseSettings). FullName, () => new ZObstacleVase() },
                {typeof(ZObstacleChestSettings).FullName, () => new ZObstacleChest() },
                {typeof(ZObstacleMapSettings).FullName, () => new ZObstacleMap() },
                {typeof(ZObstacleFireBallSettings).FullName, () => new ZObstacleFireBall() },
                {typeof(ZObstacleFireBallCanonSettings).FullName, () => new ZObstacleFireBallCanon() },
                {typeof(ZObstacleFireTrapSettings).FullName, () => new ZObstacleFireTrap() },
                {typeof(ZObstacleThornTrapSettings).FullName, () => new ZObstacleThornTrap() },
                {typeof(ZObstaclePoisonSettings).FullName, () => new ZObstaclePoison() },
                {typeof(ZObstacleBarrelSettings).FullName, () => new ZObstacleBarrel() },
                {typeof(ZObstacleBulbSettings).FullName, () => new ZObstacleBulb() },
                {typeof(ZObstacleExitSettings).FullName, () => new ZObstacleExit() },
                
            };

        protected abstract void Init(ZObstacleBaseSettings settings, ZRoomCellBase cell);
        
        public static ZObstacleBase Create<TSettings>(TSettings obstacleSettings, ZRoomCellBase cell) where TSettings : ZObstacleBaseSettings
        {
            ZObstacleBase result = null;
            // GetType uses the runtime type, so a settings object passed through a base-typed
            // variable still resolves by its actual class.
            var key = obstacleSettings.GetType().FullName;
            
            if (_obstaclesCreators.ContainsKey(key))
            {
                result = _obstaclesCreators[key]();
                // Init runs immediately after construction, so an obstacle returned from Create
                // already has its settings and modules.
                result.Init(obstacleSettings, cell);
            }

            return result;
        }
    }
    
	public class ZObstacleBase<TSettings> : ZObstacleBase where TSettings : ZObstacleBaseSettings
	{
		protected TSettings _settings;
		
		protected override void Init(ZObstacleBaseSettings settings, ZRoomCellBase cell)
		{
			// Throws InvalidCastException if the settings do not match this obstacle's TSettings.
			// The registry pairs each settings type with its own obstacle.
			_settings = (TSettings)settings;
			
			DoInit(cell);
		}
		
		protected virtual void DoInit(ZRoomCellBase cell)
		{
			AddModule(new ZTransformModule(cell, _settings.rotation));
		}
	}

}
