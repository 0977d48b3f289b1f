/*
 * Cage decoration view whose only init step renames its game object to "cage_" plus the settings'
 * room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationCageViewController : ZDecorationBaseViewController<ZDecorationCageSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationCageSettings settings)
        {
            name = string.Format("cage_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
