/*
 * Maps an attack pattern to the room cells it covers, always read from the owner's current room.
 * The patterns are the four orthogonal neighbours, the four diagonal neighbours, the single cell
 * ahead in the facing direction, or the owner's own cell.
 */
using System.Collections.Generic;
using FenriNo.Settings.Core;
using FenriNo.Settings.Ext.Gameplay;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
	public class ZAttackableAreaModule : ZRoomObjectModuleBase<ZRoomObject>
	{
		/// <summary>
		/// Any value not handled in GetCells yields an empty list.
		/// </summary>
		private ZAttackType _attackType;

		public ZAttackableAreaModule(ZAttackType attackType)
		{
			_attackType = attackType;
		}

		public virtual List<ZRoomCellBase> GetCells(ZRoomCellBase cell)
		{
			return GetCells(cell.roomPosition);
		}

		/// <summary>
		/// Lookups are added without null filtering, unlike ZMovableAreaModule, so callers check
		/// each entry. Example: OrtogonalEveryCell from (3,5) gives (2,5), (3,4), (3,6), (4,5) in
		/// that order.
		/// </summary>
		public virtual List<ZRoomCellBase> GetCells(ZVector3 startPoint)
		{
			var result = new List<ZRoomCellBase>();

			var room = roomObject.transform.currentCell.room;
			if (_attackType == ZAttackType.OrtogonalEveryCell)
			{
				result.Add(room.GetCellByPosition(startPoint.x - 1, startPoint.y));
				result.Add(room.GetCellByPosition(startPoint.x, startPoint.y - 1));
				result.Add(room.GetCellByPosition(startPoint.x, startPoint.y + 1));
				result.Add(room.GetCellByPosition(startPoint.x + 1, startPoint.y));
			}
			else if (_attackType == ZAttackType.DiagonalAnyCell)
			{
				result.Add(room.GetCellByPosition(startPoint.x - 1, startPoint.y - 1));
				result.Add(room.GetCellByPosition(startPoint.x + 1, startPoint.y - 1));
				result.Add(room.GetCellByPosition(startPoint.x - 1, startPoint.y + 1));
				result.Add(room.GetCellByPosition(startPoint.x + 1, startPoint.y + 1));
			}
			else if (_attackType == ZAttackType.Straight)
			{

				// Straight and CurrentPosition ignore startPoint and use the owner's actual
				// position and rotation. Callers passing some other cell still get cells relative
				// to where the owner really stands.
				var cellPosition = roomObject.transform.positionInRoom + roomObject.transform.rotation.GetSingleMoveByDirection();
				result.Add(room.GetCellByPosition(cellPosition.x, cellPosition.y));
			}
			else if (_attackType == ZAttackType.CurrentPosition)
			{
				result.Add(roomObject.transform.currentCell);
			}
			return result;
		}


	}

}
