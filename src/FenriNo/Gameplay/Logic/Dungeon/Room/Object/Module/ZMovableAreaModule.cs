/*
 * Lists the cells its owner could move to under a move pattern, looked up in the owner's current
 * room. Positions with no cell are left out, so the list holds up to four entries and may be
 * empty. Unlike the attack area, there is no current-position pattern, and any other move type
 * yields an empty list. ZDangerZoneModule appends the owner's current cell to this list itself.
 */
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Core;
using FenriNo.Settings.Ext.Gameplay;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
	public class ZMovableAreaModule : ZRoomObjectModuleBase<ZRoomObject>
	{
		private ZMoveType _moveType;

		public ZMovableAreaModule(ZMoveType moveType)
		{
			_moveType = moveType;
		}

		public ZMoveType GetMoveType()
		{
			return _moveType;
		}

		/// <summary>
		/// Convenience overload that uses the cell's room position as the start point.
		/// </summary>
		public System.Collections.Generic.List<ZRoomCellBase> GetPotentialMoves(ZRoomCellBase cell)
		{
			return GetPotentialMoves(cell.roomPosition);
		}

		/// <summary>
		/// Offsets come from startPoint, but the room is always the owner's current room. A
		/// straight mover gets the one cell ahead of its own position in its facing direction.
		/// </summary>
		public System.Collections.Generic.List<ZRoomCellBase> GetPotentialMoves(ZVector3 startPoint)
		{
			var result = new System.Collections.Generic.List<ZRoomCellBase>();
			var room = roomObject.transform.currentCell.room;
			if (_moveType == ZMoveType.OrtogonalEveryCell)
			{
				// AddIfNotNull drops lookups for positions that have no cell, such as those
				// outside the room.
				result.AddIfNotNull(room.GetCellByPosition(startPoint.x - 1, startPoint.y));
				result.AddIfNotNull(room.GetCellByPosition(startPoint.x, startPoint.y - 1));
				result.AddIfNotNull(room.GetCellByPosition(startPoint.x, startPoint.y + 1));
				result.AddIfNotNull(room.GetCellByPosition(startPoint.x + 1, startPoint.y));
			}
			else if (_moveType == ZMoveType.DiagonalAnyCell)
			{
				result.AddIfNotNull(room.GetCellByPosition(startPoint.x - 1, startPoint.y - 1));
				result.AddIfNotNull(room.GetCellByPosition(startPoint.x + 1, startPoint.y - 1));
				result.AddIfNotNull(room.GetCellByPosition(startPoint.x - 1, startPoint.y + 1));
				result.AddIfNotNull(room.GetCellByPosition(startPoint.x + 1, startPoint.y + 1));
			}
			else if (_moveType == ZMoveType.Straight)
			{
				var cellPosition = roomObject.transform.positionInRoom + roomObject.transform.rotation.GetSingleMoveByDirection();
				result.AddIfNotNull(room.GetCellByPosition(cellPosition.x, cellPosition.y));
			}
			return result;
		}
	}



}
