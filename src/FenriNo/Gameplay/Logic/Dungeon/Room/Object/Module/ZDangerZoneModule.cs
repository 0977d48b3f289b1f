/*
 * Builds an event naming the cells this object could move onto or stays on that other active
 * objects in the same room can attack, together with the ids of those attackers. GetDangerousCells
 * gathers every other active attacker's coverage, keyed by position, and keeps only positions
 * inside this object's field of view. GetPotentialMoves supplies the candidate positions, and
 * GetDangerousCellsEvent intersects the two. The owner needs a ZMovableAreaModule and a
 * ZFieldOfViewModule; the latter is typed to ZHero, so in practice the owner is a hero.
 */
using System.Collections.Generic;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Settings.Core;
using FenriNo.Settings.Hero;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
	public class ZDangerZoneModule : ZRoomObjectModuleBase<ZRoomObject>
	{
		public ZIEvent GetDangerousCellsEvent()
		{
			var gpEvent = new ZGpEventDangerousCellsUpdated();
			gpEvent.roomIndex = roomObject.transform.currentCell.room.index;
			var result = new List<ZDangerCellSettings>();
			var potentialMoves = GetPotentialMoves();
			var dangerousCells = GetDangerousCells();
			foreach (var element in dangerousCells)
			{
				if (potentialMoves.Contains(element.Key))
				{
					var ids = new List<ZGameplayId>();
					// One cell can be threatened by several attackers, so every id is carried in
					// the cell's entry.
					foreach (var roomObj in element.Value)
					{
						ids.Add(roomObj.id);
					}
					var dangerCell = new ZDangerCellSettings()
					{
						position = element.Key,
						attackerIds = ids
					};
					result.Add(dangerCell);
				}
			}
			gpEvent.dangerousCells = result;
			return gpEvent;
		}

		private Dictionary<ZVector3, List<ZRoomObject>> GetDangerousCells()
		{
			var result = new Dictionary<ZVector3, List<ZRoomObject>>();
			var attackingCells = new Dictionary<ZVector3, List<ZRoomObject>>();
			var mobs = roomObject.transform.currentCell.room.FindObjectInRoom();
			foreach (var rObject in mobs)
			{
				// Inactive objects, such as frozen ones or those on a non-active preparation step,
				// threaten nothing.
				if (rObject != roomObject && rObject.isActive)
				{
					var attackModule = rObject.GetComponent<ZAttackModule>();
					if (attackModule != null)
					{

						// Empty cells count as threatened because includeEmptyCells is true. A
						// cell holding an object whose type the attacker cannot hit is left out.
						var attackableCells = attackModule.GetAttackableCells(true);
						foreach (var cell in attackableCells)
						{
							// Keying by position merges the coverage of several attackers into one
							// list per cell.
							if (attackingCells.ContainsKey(cell.roomPosition))
							{
								attackingCells[cell.roomPosition].Add(rObject);
							}
							else
							{
								attackingCells.Add(cell.roomPosition, new List<ZRoomObject> { rObject });
							}
						}
					}

				}
			}
			foreach (var element in attackingCells)
			{
				// Threats at positions outside this object's square field of view are dropped,
				// even if they would cover a reachable cell.
				if (roomObject.GetComponent<ZFieldOfViewModule>().IsPointInFiledOfView(element.Key))
				{
					result.Add(element.Key, element.Value);
				}
			}
			return result;
		}

		private List<ZVector3> GetPotentialMoves()
		{
			var result = new List<ZVector3>();
			var movements = roomObject.GetComponent<ZMovableAreaModule>().GetPotentialMoves(roomObject.transform.positionInRoom);
			// The current cell is added so that staying in place is also checked for danger.
			movements.Add(roomObject.transform.currentCell);
			foreach (var cell in movements)
			{
				result.Add(new ZVector3(cell.roomPosition));
			}
			return result;
		}
	}

}
