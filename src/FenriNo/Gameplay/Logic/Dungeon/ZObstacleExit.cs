/*
 * Exit obstacle that adds nothing beyond the base transform module.
 */
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    
    public class ZObstacleExit : ZObstacleBase<ZObstacleExitSettings>
    {
        
    }
    
}
