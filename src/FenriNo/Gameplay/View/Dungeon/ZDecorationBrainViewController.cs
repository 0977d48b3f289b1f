/*
 * Brain decoration view whose only init step renames its game object to "brain_" plus the
 * settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationBrainViewController : ZDecorationBaseViewController<ZDecorationBrainSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationBrainSettings settings)
        {
            name = string.Format("brain_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
