/*
 * Pipe decoration view whose only init step renames its game object to "pipe_" plus the settings'
 * room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationPipeViewController : ZDecorationBaseViewController<ZDecorationPipeSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationPipeSettings settings)
        {
            name = string.Format("pipe_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
