/*
 * Sewage decoration view whose only init step renames its game object to "sewage_" plus the
 * settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationSewageViewController : ZDecorationBaseViewController<ZDecorationSewageSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationSewageSettings settings)
        {
            name = string.Format("sewage_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
