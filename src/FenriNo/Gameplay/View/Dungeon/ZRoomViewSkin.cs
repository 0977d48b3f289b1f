using System;
using UnityEngine;

namespace FenriNo.Gameplay.View.Dungeon
{
    /// <summary>
    /// One look of the rooms, chosen by the skin number of a room's exploration settings. Its
    /// instance holds the prefab of each cell and object view and is made on first use.
    /// </summary>
    [Serializable]
    public class ZRoomViewSkin
    {
        public int id;
        public string name;

        [NonSerialized]
        private ZRoomViewSkinPrefabs _instance;

        public ZRoomViewSkinPrefabs instance
        {
            get
            {
                if (_instance == null)
                {
                    // The holder stays inactive, so the prefabs under it never wake.
                    var holder = new GameObject(name);
                    holder.SetActive(false);
                    _instance = holder.AddComponent<ZRoomViewSkinPrefabs>();
                }

                return _instance;
            }
        }
    }
}
