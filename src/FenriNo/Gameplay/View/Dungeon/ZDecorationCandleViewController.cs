/*
 * Candle decoration view whose only init step renames its game object to "candle_" plus the
 * settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationCandleViewController : ZDecorationBaseViewController<ZDecorationCandleSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationCandleSettings settings)
        {
            name = string.Format("candle_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
