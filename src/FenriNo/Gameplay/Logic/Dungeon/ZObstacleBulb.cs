/*
 * Bulb obstacle that adds a health module, sized from its settings' health value, after the base
 * transform module.
 */
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    
    public class ZObstacleBulb : ZObstacleBase<ZObstacleBulbSettings>
    {
        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);
            AddModule(new ZHealthModule(_settings.health.value));
        }
    }
}
