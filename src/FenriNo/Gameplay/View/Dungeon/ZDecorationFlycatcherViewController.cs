/*
 * Flycatcher decoration view whose only init step renames its game object to "flycatcher_" plus
 * the settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationFlycatcherViewController : ZDecorationBaseViewController<ZDecorationFlycatcherSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationFlycatcherSettings settings)
        {
            name = string.Format("flycatcher_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
