using UnityEngine;
using UnityEngine.Timeline;
using FenriNo.Settings.Dungeon;
using JalriNor.Logic.Actions;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZRoomCellWallViewController : ZRoomCellBaseViewController<ZRoomCellWallSettings>
    {
        #region Editor fields

        [SerializeField] private GameObject _wallFrontContent;
        [SerializeField] private GameObject _wallSideContent;

        #endregion

        #region Methods

        /// <summary>
        /// Wall cell. Top and Bottom borders use the front art, and Left and Right use the side art.
        /// </summary>
        protected override void DoInit(ZRoomCellWallSettings settings)
        {
            name = string.Format("cell_wall_{0}", settings.positionInRoom);
            _wallFrontContent.SetActive(settings.borderType == ZBorderType.Top || settings.borderType == ZBorderType.Bottom);
            _wallSideContent.SetActive(settings.borderType == ZBorderType.Left || settings.borderType == ZBorderType.Right);
        }

        #endregion
    }
}
