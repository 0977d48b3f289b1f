/*
 * Flag decoration view whose only init step renames its game object to "flag_" plus the settings'
 * room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationFlagViewController : ZDecorationBaseViewController<ZDecorationFlagSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationFlagSettings settings)
        {
            name = string.Format("flag_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
