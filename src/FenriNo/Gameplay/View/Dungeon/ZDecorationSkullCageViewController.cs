/*
 * Skull cage decoration view whose only init step renames its game object to "skull_cage_" plus
 * the settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationSkullCageViewController : ZDecorationBaseViewController<ZDecorationSkullCageSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationSkullCageSettings settings)
        {
            name = string.Format("skull_cage_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
