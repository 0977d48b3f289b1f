/*
 * Names a table decoration's GameObject after its room position, so a positionInRoom of 3 gives
 * "table_3".
 */
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationTableViewController : ZDecorationBaseViewController<ZDecorationTableSettings>
    {
        #region Protected API

        protected override void DoInit(ZDecorationTableSettings settings)
        {
            gameObject.name = string.Format("table_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
