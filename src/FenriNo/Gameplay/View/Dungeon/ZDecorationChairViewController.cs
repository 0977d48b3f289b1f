/*
 * Chair decoration view whose only init step renames its game object to "chair_" plus the
 * settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationChairViewController : ZDecorationBaseViewController<ZDecorationChairSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationChairSettings settings)
        {
            name = string.Format("chair_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
