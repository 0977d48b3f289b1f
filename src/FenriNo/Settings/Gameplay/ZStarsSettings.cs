/*
 * Per-star tables for stars 0 to 3, each with defaults. Clone gives the new instance its own
 * dictionaries holding the same entries, so editing a clone's table leaves the source untouched,
 * and a null table stays null.
 */
using System;
using System.Collections.Generic;


namespace FenriNo.Settings.Gameplay
{
	/// <summary>
	/// Настройки звездного рейтинга уровня.
	/// </summary>
	[Serializable]
	public class ZStarsSettings : ICloneable
	{
		#region exposed fields
		/// <summary>
		/// Отображение: Поличество звезд -> Процент оставшегося здоровья у героя.
		/// </summary>
		public Dictionary<Int32, Single> healthPercentages = new Dictionary<Int32, Single> () { { 3, 1f }, { 2, 0.85f },	{ 1, 0.5f }, { 0, 0.2f } };
		/// <summary>
		/// Отображение: Поличество звезд -> Получаемый опыт.
		/// </summary>
		public Dictionary<Int32, Int32> xp = new Dictionary<Int32, Int32>() { { 3, 15 }, { 2, 7 }, { 1, 3 }, { 0, 1 } };
		/// <summary>
		/// Отображение: Поличество звезд -> Процент собранных монет.
		/// </summary>
		public Dictionary<Int32, Single> goldPercentages = new Dictionary<Int32, Single>() { { 3, 1f }, { 2, 0.5f }, { 1, 0.1f }, { 0, 0.05f } };
		/// <summary>
		/// Maps star count to orb probability, rising from 0.01 at zero stars to 0.5 at three.
		/// </summary>
		public Dictionary<Int32, Single> orbProbability = new Dictionary<Int32, Single>() { { 3, 0.5f }, { 2, 0.3f }, { 1, 0.05f }, { 0, 0.01f } };
		#endregion

		#region ICloneable
		public Object Clone ()
		{
			// The object initializer runs after the field initializers, so it swaps the defaults
			// for empty dictionaries, or null where the source table is null; the loops below
			// refill them.
			var result = new ZStarsSettings
			{
				healthPercentages	= healthPercentages is null	? null : new Dictionary<Int32, Single> (),
				xp					= xp is null				? null : new Dictionary<Int32, Int32> (),
				goldPercentages		= goldPercentages is null	? null : new Dictionary<Int32, Single> (),
				orbProbability      = orbProbability is null    ? null : new Dictionary<Int32, Single>()
			};

			// Copying pair by pair keeps only the source's entries; for example, a source xp of
			// {3:20} gives a clone holding just {3:20}, not the four defaults.
			if (healthPercentages is not null)
				foreach (var pair in healthPercentages)
					result.healthPercentages[pair.Key] = pair.Value;

			if (xp is not null)
				foreach (var pair in xp)
					result.xp[pair.Key] = pair.Value;

			if (goldPercentages is not null)
				foreach (var pair in goldPercentages)
					result.goldPercentages[pair.Key] = pair.Value;

			if (orbProbability is not null)
				foreach (var pair in orbProbability)
					result.orbProbability[pair.Key] = pair.Value;

			return result;
		}
		#endregion
	}
}
