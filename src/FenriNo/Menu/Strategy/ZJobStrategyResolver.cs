using System.Collections.Generic;
using System.Linq;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Strategy
{
	/// <summary>
	/// Picks the job to run from the strategies added to it: GetJob checks the conditions from the
	/// highest priority down (strategies of one priority in the order they were added) and makes
	/// the job of the first that holds. Conditions below it are not checked.
	/// </summary>
	public class ZJobStrategyResolver : ZNewGlob<ZJobStrategyResolver>
	{
		private class Entry
		{
			public ZJobStrategy strategy;
			public int priority;
		}

		private List<Entry> _entries = new List<Entry>();

		/// <summary>
		/// Adding a strategy that is already there moves it to the given priority and attaches its
		/// condition afresh.
		/// </summary>
		public void Add(ZJobStrategy strategy, int priority)
		{
			Remove(strategy);
			_entries.Add(new Entry { strategy = strategy, priority = priority });
			strategy.condition.Attach(strategy);
		}

		public void Remove(ZJobStrategy strategy)
		{
			foreach (Entry entry in _entries.Where(x => x.strategy == strategy).ToList())
			{
				_entries.Remove(entry);
				entry.strategy.condition.Detach();
			}
		}

		/// <summary>
		/// Removes every strategy of the priority.
		/// </summary>
		public void RemoveAll(int priority)
		{
			foreach (Entry entry in _entries.Where(x => x.priority == priority).ToList())
			{
				Remove(entry.strategy);
			}
		}

		/// <summary>
		/// The job of the first strategy whose condition holds, or null when none does.
		/// </summary>
		public ZIJob GetJob()
		{
			foreach (Entry entry in _entries.OrderByDescending(x => x.priority).ToList())
			{
				if (entry.strategy.condition.Check())
				{
					return entry.strategy.CreateJob();
				}
			}

			return null;
		}
	}
}
