/*
 * Plant decoration view whose only init step renames its game object to "plant_" plus the
 * settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationPlantViewController : ZDecorationBaseViewController<ZDecorationPlantSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationPlantSettings settings)
        {
            name = string.Format("plant_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
