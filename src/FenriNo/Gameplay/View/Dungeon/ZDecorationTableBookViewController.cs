/*
 * Table-with-book decoration view whose only init step renames its game object to "table_book_"
 * plus the settings' room position.
 */
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZDecorationTableBookViewController : ZDecorationBaseViewController<ZDecorationTableBookSettings>
    {
        #region Override methods

        protected override void DoInit(ZDecorationTableBookSettings settings)
        {
            name = string.Format("table_book_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
