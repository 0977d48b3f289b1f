/*
 * Monument decoration view whose only init step renames its game object to "monument_" plus the
 * settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationMonumentViewController : ZDecorationBaseViewController<ZDecorationMonumentSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationMonumentSettings settings)
        {
            name = string.Format("monument_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
