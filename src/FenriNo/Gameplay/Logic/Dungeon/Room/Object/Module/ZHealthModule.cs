/*
 * Tracks hit points for a room object. ApplyDamage subtracts damage and gathers a damage event and
 * a destroy event from ZGpEventFactory. It also disposes the owner once hp reaches zero or below.
 */
using System.Collections.Generic;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
	public class ZHealthModule : ZRoomObjectModuleBase<ZRoomObject>
	{
		private int _currentHp;
		public int currentHp
		{
			get
			{
				return _currentHp;
			}
		}
		private int _maxHp;

		public ZHealthModule(int maxHealth)
		{
			_maxHp = _currentHp = maxHealth;
		}

		public virtual List<ZIEvent> ApplyDamage(int damage, object sender = null)
		{
			var result = new List<ZIEvent>();
			// No clamping, so hp can go negative, and negative damage can raise it past _maxHp.
			_currentHp -= damage;
			result.AddRangeIfNotNull(GetDamageEvent(damage, sender));
			result.AddRangeIfNotNull(GetDestroyEvent());
			return result;
		}

		protected List<ZIEvent> GetDamageEvent(int damage, object sender)
		{
			return ZGpEventFactory.ConstructDamageEvent(roomObject, damage, sender);
		}

		protected List<ZIEvent> GetDestroyEvent()
		{
			// The destroy event is built from the current hp before Dispose runs, while the owner
			// is still intact. It is requested on every hit, not just the fatal one.
			var result = ZGpEventFactory.ConstructDestroyEvent(roomObject, currentHp);
			if (currentHp <= 0)
			{
				roomObject.Dispose();
			}
			return result;
		}
	}
}
