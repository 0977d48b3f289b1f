/*
 * Decides which nearby floor cells this room object can strike and applies its attack to an object
 * on a chosen cell. Candidate cells come from a ZAttackableAreaModule on the same object, so both
 * modules must be attached together. IsAttackableCell filters each candidate against the list of
 * attackable types. Atack then hands damage to a health-bearing object on the cell and returns the
 * events that its ZHealthModule produces.
 */
using System;
using System.Collections.Generic;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Core;
using FenriNo.Settings.Ext.Gameplay;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
	///<summary>Module that can attack other room objects.</summary>
	public class ZAttackModule : ZRoomObjectModuleBase<ZRoomObject>
	{
		/// <summary>
		/// Matched by exact runtime type through GetType and Contains, so a subclass of a listed
		/// type does not count as attackable.
		/// </summary>
		private List<Type> _attackableRoomObjectTypes;
		/// <summary>
		/// A negative value means "deal the target's whole current hp" (see Atack).
		/// </summary>
		private int _attack;

		public ZAttackModule(int attack, List<Type> attackableRoomObjectTypes)
		{
			_attack = attack;
			_attackableRoomObjectTypes = attackableRoomObjectTypes;
		}

		public List<ZRoomCellBase> GetAttackableCells(bool includeEmptyCells = false)
		{
			var result = new List<ZRoomCellBase>();
			// The area is built around the owner's current cell, so an owner with no current cell
			// cannot be evaluated here.
			var roomAttackableCells = roomObject.GetComponent<ZAttackableAreaModule>().GetCells(roomObject.transform.currentCell);

			// Each candidate is kept only if IsAttackableCell accepts it, and the caller's
			// includeEmptyCells flag is passed through unchanged.
			foreach (var cell in roomAttackableCells)
			{
				if (!includeEmptyCells)
				{
					if (IsAttackableCell(cell, roomObject.transform.currentCell, includeEmptyCells))
					{
						result.Add(cell);
					}
				}
				else
				{
					if (IsAttackableCell(cell, roomObject.transform.currentCell, includeEmptyCells))
					{
						result.Add(cell);
					}

				}
			}
			return result;
		}

		/// <summary>
		/// With includeEmptyCells false, a cell passes only if it holds at least one object of a
		/// listed type. With true, it passes if it is empty, or if every object on it other than
		/// the attacker is of a listed type. For example, a cell holding a listed monster and an
		/// unlisted crate fails in that mode.
		/// </summary>
		public bool IsAttackableCell(ZRoomCellBase targetCell, ZRoomCellBase currentCell, bool includeEmptyCells = false)
		{
			var result = false;

			// The target must be a floor cell inside the area computed from currentCell. That area
			// is still looked up in the owner's own room.
			if (currentCell != null && roomObject.GetComponent<ZAttackableAreaModule>().GetCells(currentCell).Contains(targetCell) && targetCell != null && targetCell is ZRoomCellFloor)
			{
				var roomObjectsOnCell = targetCell.GetRoomObjects();
				if (includeEmptyCells)
				{
					result = true;
					if (roomObjectsOnCell.Count == 0)
					{
						result = true;
					}
					else
					{
						foreach (var rObject in roomObjectsOnCell)
						{
							if (rObject != roomObject && !_attackableRoomObjectTypes.Contains(rObject.GetType()))
							{
								result = false;
							}
						}
					}
				}
				else
				{
					foreach (var rObject in roomObjectsOnCell)
					{
						if (_attackableRoomObjectTypes.Contains(rObject.GetType()))
						{
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Damages the last object on the cell that has a ZHealthModule, because the loop keeps
		/// overwriting standOnTarget. The attackable-type list is not consulted here. If no such
		/// object is found, the returned list is empty.
		/// </summary>
		public List<ZIEvent> Atack(ZRoomCellBase targetCell)
		{
			var result = new List<ZIEvent>();

			var roomObjectsOnCell = targetCell.GetRoomObjects();
			ZRoomObject standOnTarget = null;
			foreach (var rObject in roomObjectsOnCell)
			{
				if (rObject.HasComponent<ZHealthModule>())
				{
					standOnTarget = rObject;
				}
			}

			if (standOnTarget != null)
			{
				var health = standOnTarget.GetComponent<ZHealthModule>();
				// Example: with _attack = -1 and a target at 7 hp, dmg is 7, so hp drops to 0 and
				// the destroy path in ZHealthModule disposes the target.
				var dmg = _attack < 0 ? health.currentHp : _attack;
				result.AddRange(health.ApplyDamage(dmg, roomObject));
			}

			return result;
		}
	}

}
