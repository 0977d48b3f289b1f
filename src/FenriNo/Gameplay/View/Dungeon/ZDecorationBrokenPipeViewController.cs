/*
 * Broken pipe decoration view whose only init step renames its game object to "broken_pipe_" plus
 * the settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationBrokenPipeViewController : ZDecorationBaseViewController<ZDecorationBrokenPipeSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationBrokenPipeSettings settings)
        {
            name = string.Format("broken_pipe_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
