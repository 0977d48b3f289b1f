/*
 * View for a bulb obstacle; it only names its game object "bulb_" plus its room position, and
 * destruction is handled by the obstacle base.
 */
using UnityEngine;
using JalriNor.Skeleton;
using JalriNor.Logic.Actions;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon {
    public class ZObstacleBulbViewController : ZObstacleBaseViewController<ZObstacleBulbSettings> {
        protected override void DoInit (ZObstacleBulbSettings settings) {
            name = string.Format("bulb_{0}", settings.positionInRoom);
        }
    }
}
