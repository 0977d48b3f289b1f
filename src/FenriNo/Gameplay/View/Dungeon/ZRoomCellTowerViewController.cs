/*
 * Tower cell view that names itself "cell_tower_" plus its room position. It then shows only the
 * big, fire or small child that matches the settings' tower type.
 */
using UnityEngine;
using UnityEngine.Timeline;
using FenriNo.Settings.Dungeon;
using JalriNor.Logic.Actions;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZRoomCellTowerViewController : ZRoomCellBaseViewController<ZRoomCellTowerSettings>
    {
        #region Editor fields

        [SerializeField] private GameObject _towerBigContent;
        [SerializeField] private GameObject _towerFireContent;
        [SerializeField] private GameObject _towerSmallContent;

        #endregion

        #region Methods

        protected override void DoInit(ZRoomCellTowerSettings settings)
        {
            name = string.Format("cell_tower_{0}", settings.positionInRoom);

            // Each child is toggled by its own comparison, so a tower type matching none of the
            // three leaves all three hidden.
            _towerBigContent.SetActive(settings.towerType == ZRoomCellTowerSettings.TowerType.Big);
            _towerFireContent.SetActive(settings.towerType == ZRoomCellTowerSettings.TowerType.Fire);
            _towerSmallContent.SetActive(settings.towerType == ZRoomCellTowerSettings.TowerType.Small);
        }

        #endregion
    }
}
