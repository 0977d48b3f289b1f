/*
 * Extension methods on ZVector3 that turn grid coordinates into local view positions and compare
 * two grid positions by distance and direction.
 */
using System;
using UnityEngine;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.View.Ext
{
    public static class ZVector3Ext
    {
        #region Convertators

        /// <summary>
        /// Scales x and y by the cell size. z is (pos.z + pos.y) * cellSize.z, so each row further
        /// along y is also pushed deeper in z. For example, (1, 2, 0) with a cell size of (1, 1, 1)
        /// gives (1, 2, 2).
        /// </summary>
        public static Vector3 GetLocalPosition(this ZVector3 pos)
        {
            return new Vector3
            {
                x = pos.x * ZDungeonViewConsts.cellSize.x,
                y = pos.y * ZDungeonViewConsts.cellSize.y,
                z = pos.z * ZDungeonViewConsts.cellSize.z + pos.y * ZDungeonViewConsts.cellSize.z
            };
        }

        #endregion

        #region Math methods

        /// <summary>
        /// Manhattan distance on x and y only; z is ignored. For example, from (0, 0) to (3, -2)
        /// gives 3 + 2 = 5.
        /// </summary>
        public static int Distance(this ZVector3 v1, ZVector3 v2)
        {
            return Math.Abs(v1.x - v2.x) + Math.Abs(v2.y - v1.y);
        }

        /// <summary>
        /// The x difference wins over y: from (2, 5) to (1, 9) gives Left. A larger target y gives
        /// Down, and a smaller one gives Up. Equal x and y reach the throw.
        /// </summary>
        public static ZDirection FindRotation(this ZVector3 fromPosition, ZVector3 toPosition)
        {
            if (fromPosition.x > toPosition.x)
            {
                return ZDirection.Left;
            }
            else if (fromPosition.x < toPosition.x)
            {
                return ZDirection.Right;
            }
            else if (fromPosition.y < toPosition.y)
            {
                return ZDirection.Down;
            }
            else if (fromPosition.y > toPosition.y)
            {
                return ZDirection.Up;
            }

            throw new Exception("Wrong convertion 'current rotation' to  'new rotation'.");
        }

        #endregion
    }
}
