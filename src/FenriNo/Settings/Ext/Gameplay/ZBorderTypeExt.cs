/*
 * Maps each of the four borders to the one facing it: Right and Left swap, as do Top and Bottom.
 */
using FenriNo.Settings.Dungeon;

namespace FenriNo.Settings.Ext.Gameplay
{
    public static class ZBorderTypeExt
    {
        public static ZBorderType OpositBorder(this ZBorderType value)
        {
            // Any value outside the four cases falls back to Bottom.
            var result = ZBorderType.Bottom;

            switch (value)
            {
                case ZBorderType.Right:
                    result = ZBorderType.Left;
                    break;
                case ZBorderType.Left:
                    result = ZBorderType.Right;
                    break;
                case ZBorderType.Top:
                    result = ZBorderType.Bottom;
                    break;
                case ZBorderType.Bottom:
                    result = ZBorderType.Top;
                    break;
            }

            return result;
        }
    }
}
