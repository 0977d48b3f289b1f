/*
 * Bush decoration view whose only init step renames its game object to "bush_" plus the settings'
 * room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationBushViewController : ZDecorationBaseViewController<ZDecorationBushSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationBushSettings settings)
        {
            name = string.Format("bush_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
