using UnityEngine;
using JalriNor.Skeleton;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon {
    public class ZObstacleMapViewController : ZObstacleBaseViewController<ZObstacleMapSettings> {
        /// <summary>
        /// Names the object "map_" plus its room position. Destruction handling comes from the base
        /// class.
        /// </summary>
        protected override void DoInit (ZObstacleMapSettings settings) {
            name = string.Format("map_{0}", settings.positionInRoom);
        }
    }
}
