/*
 * Direction helpers that give the opposite of a direction, tell whether a direction points out
 * through a given border, and give the unit step for a direction. Each one maps through a switch
 * and falls back to Down, or to a zero step, for values the switch does not list.
 */
using System;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Settings.Ext.Gameplay
{
    public static class ZDirectionExt
    {
        /// <summary>
        /// A direction value not in the switch maps to Down, the same as Up does.
        /// </summary>
        public static ZDirection OpositDirection(this ZDirection value)
        {
            var result = ZDirection.Down;
            switch(value)
            {
                case ZDirection.Right:
                    result = ZDirection.Left;
                    break;
                case ZDirection.Left:
                    result = ZDirection.Right;
                    break;
                case ZDirection.Up:
                    result = ZDirection.Down;
                    break;
                case ZDirection.Down:
                    result = ZDirection.Up;
                    break;
            }
            return result;
        }

        /// <summary>
        /// True only when value matches the direction that crosses borderType, for example Right
        /// with ZBorderType.Right or Up with Top. A border type not in the switch behaves like
        /// Bottom.
        /// </summary>
        public static Boolean IsExitingBeyondBorder(this ZDirection value, ZBorderType borderType)
        {
            var direction = ZDirection.Down;

            switch (borderType)
            {
                case ZBorderType.Right:
                    direction = ZDirection.Right;
                    break;
                case ZBorderType.Left:
                    direction = ZDirection.Left;
                    break;
                case ZBorderType.Top:
                    direction = ZDirection.Up;
                    break;
                case ZBorderType.Bottom:
                    direction = ZDirection.Down;
                    break;
            }

            return direction == value;
        }

        /// <summary>
        /// Gives the same steps as ZVector3.VectorFromDirection, for example Down is (0,-1,0);
        /// unlisted values give a zero step.
        /// </summary>
        public static ZVector3 GetSingleMoveByDirection(this ZDirection direction)
        {
            var result = ZVector3.zero;
            switch(direction)
            {
                case ZDirection.Down:
                    result.y = -1;
                    break;
                case ZDirection.Up:
                    result.y = 1;
                    break;
                case ZDirection.Left:
                    result.x = -1;
                    break;
                case ZDirection.Right:
                    result.x = 1;
                    break;
            }
            return result;
        }
    }
}
