/*
 * Box decoration view whose only init step renames its game object to "box_" followed by the
 * string form of the settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using JalriNor.Skeleton;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationBoxViewController : ZDecorationBaseViewController<ZDecorationBoxSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationBoxSettings settings)
        {
            name = string.Format("box_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
