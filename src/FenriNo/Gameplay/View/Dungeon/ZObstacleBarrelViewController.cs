/*
 * View for a barrel obstacle; it only names its game object "barrel_" plus its room position, and
 * destruction is handled by the obstacle base.
 */
using UnityEngine;
using JalriNor.Skeleton;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon {
    public class ZObstacleBarrelViewController : ZObstacleBaseViewController<ZObstacleBarrelSettings> {
        protected override void DoInit (ZObstacleBarrelSettings settings) {
            name = string.Format("barrel_{0}", settings.positionInRoom);
        }
    }
}
