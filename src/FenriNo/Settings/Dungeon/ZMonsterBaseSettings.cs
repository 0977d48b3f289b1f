using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Базовый класс настроек монстра. Содержит в себе компоненты для управления здороьем и атакой.
	/// </summary>
	[Serializable]
	public abstract class ZMonsterBaseSettings : ZRoomObjectBaseSettings
	{
		#region properties
		/// <summary>
		/// Looked up in the component list on each access, and null when no health component was
		/// added.
		/// </summary>
		public ZHealthComponentSettings health
        {
        	get
        	{
				return GetComponent<ZHealthComponentSettings> ();
        	}
        }
		public ZAttackComponentSettings attack
        {
        	get
        	{
				return GetComponent<ZAttackComponentSettings> ();
        	}
        }
		#endregion

		#region exposed methods
		/// <summary>
		/// Throws NullReferenceException if the monster has no health component.
		/// </summary>
		public void SetHealth (Int32 health)
		{
			this.health.value = health;
		}

		/// <summary>
		/// Throws NullReferenceException if the monster has no attack component.
		/// </summary>
		public void SetAttack (Int32 attack)
		{
			this.attack.value = attack;
		}
		#endregion
	}
}
