/*
 * Arms rack decoration view whose only init step renames its game object to "rack_arms_" plus the
 * settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationRackArmsViewController : ZDecorationBaseViewController<ZDecorationRackArmsSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationRackArmsSettings settings)
        {
            name = string.Format("rack_arms_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
