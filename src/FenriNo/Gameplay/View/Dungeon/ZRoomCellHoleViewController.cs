/*
 * Hole cell view whose only init step renames its game object to "cell_hole_" plus the settings'
 * room position.
 */
using UnityEngine;
using UnityEngine.Timeline;
using FenriNo.Settings.Dungeon;
using JalriNor.Logic.Actions;
using JalriNor.Model;
using JalriNor.Skeleton;

namespace FenriNo.Gameplay.View.Dungeon
{
    public class ZRoomCellHoleViewController : ZRoomCellBaseViewController<ZRoomCellHoleSettings>
    {
        #region Overrides methods

        protected override void DoInit(ZRoomCellHoleSettings settings)
        {
            name = string.Format("cell_hole_{0}", settings.positionInRoom);
        }

        #endregion
    }
}
