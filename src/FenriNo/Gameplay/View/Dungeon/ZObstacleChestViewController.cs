/*
 * View for a chest obstacle; it only names its game object "chest_" plus its room position, and
 * destruction is handled by the obstacle base.
 */
using UnityEngine;
using JalriNor.Skeleton;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon {
    public class ZObstacleChestViewController : ZObstacleBaseViewController<ZObstacleChestSettings> {
        protected override void DoInit (ZObstacleChestSettings settings) {
            name = string.Format("chest_{0}", settings.positionInRoom);
        }
    }
}
