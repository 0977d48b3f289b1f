using System.Collections;
using FenriNo.Settings.Dungeon;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.Gameplay.View.Dungeon
{
    /// <summary>
    /// Builds the views of the dungeon of a run (its rooms and the hero) and keeps them until the
    /// run is over.
    /// </summary>
    public class ZDungeonViewFactory : ZNewGlob<ZDungeonViewFactory>
    {
        public ZDungeonViewController current { get; private set; }

        /// <summary>
        /// Replaces the views of an earlier run.
        /// </summary>
        public IEnumerator Build(ZDungeonSettings dungeonSettings)
        {
            Clear();

            var dungeonObject = new GameObject(string.Format("dungeon_{0}", dungeonSettings.name));
            current = dungeonObject.AddComponent<ZDungeonViewController>();

            yield return current.Init(dungeonSettings);
        }

        public void Clear()
        {
            if (current != null)
            {
                Destroy(current.gameObject);
                current = null;
            }
        }
    }
}
