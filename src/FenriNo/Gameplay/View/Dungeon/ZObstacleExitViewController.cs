/*
 * View for an exit obstacle; it only names its game object "exit_" plus its room position, and
 * destruction is handled by the obstacle base.
 */
using UnityEngine;
using JalriNor.Skeleton;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon {
    public class ZObstacleExitViewController : ZObstacleBaseViewController<ZObstacleExitSettings> {
        protected override void DoInit (ZObstacleExitSettings settings) {
            name = string.Format("exit_{0}", settings.positionInRoom);
        }
    }
}
