/*
 * Spends gold to skip the current opponent and search for a new one. It checks that the player has
 * enough gold, spends it under the "skip_opponent" reason, and then runs ZJobSearchOpponent with
 * no defence result. If either gold step fails, it fetches null settings and no search runs.
 */
using System.Collections;

using FenriNo.AppLogic.Consumables.Client;
using FenriNo.Gameplay.Job;
using FenriNo.Jobs;

using JalriNor;

namespace FenriNo.AppLogic.Pvp.Client
{
	public class ZJobSkipOpponent : ZJob<ZGameplayModeAns>
	{
		private readonly int _gold;
		
		#region Construct, Destruct
		public ZJobSkipOpponent(int gold)
		{
			_gold = gold;
		}
		#endregion

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		private IEnumerator CoExecute()
		{
			ZJobCheckEnoughGold jobCheckEnoughGold = new ZJobCheckEnoughGold(_gold);
			yield return ScheduleAndWaitJob(jobCheckEnoughGold);

			if (jobCheckEnoughGold.ans.isSuccessful)
			{
				ZJobTrySpentGold jobTrySpentGold = new ZJobTrySpentGold(_gold, "skip_opponent", null);
				yield return ScheduleAndWaitJob(jobTrySpentGold);

				if (jobTrySpentGold.ans.isSuccessful)
				{
					ZJobSearchOpponent job = new ZJobSearchOpponent(null);
					yield return ScheduleAndWaitJob(job);

					// Passes on the search answer's settings, which are null if the search failed
					// after the gold was spent.
					Fetch(new ZGameplayModeAns(job.ans.gameplayModeSettings));
				}
				else
				{
					Fetch(new ZGameplayModeAns(null));
				}
			}
			else
			{
				Fetch(new ZGameplayModeAns(null));
			}
		}
	}
}
