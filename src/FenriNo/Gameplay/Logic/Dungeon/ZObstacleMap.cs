/*
 * Sets up a map obstacle with no turn logic; beyond the base obstacle, its only behaviour is a
 * health module sized from its settings.
 */
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    public class ZObstacleMap : ZObstacleBase<ZObstacleMapSettings>
    {
        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);

            AddModule(new ZHealthModule(_settings.health.value));
        }
    }
}
