using UnityEngine;

namespace FenriNo.Gameplay.View
{
    /// <summary>
    /// Sizes of the dungeon's views. A room cell is one unit wide and high; each row further up
    /// lies one cellSize.z deeper, so that nearer rows are drawn over farther ones.
    /// </summary>
    public static class ZDungeonViewConsts
    {
        public static readonly Vector3 cellSize = new Vector3(1f, 1f, 0.1f);
    }
}
