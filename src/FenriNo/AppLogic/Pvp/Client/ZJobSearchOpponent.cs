/*
 * Finds a PvP opponent and returns its gameplay mode settings. The outer job wraps an inner job in
 * a network job named "pvp_search_opponent" and waits for it. It then passes on the inner answer,
 * or an answer with null settings if the network job failed. The inner job starts waiting for an
 * opponent-found event on the appLogic bus, publishes a search command with the current level, and
 * then polls every frame until that event arrives.
 */
#region Usings

using System;
using System.Collections;
using UnityEngine;

using ZEventBus = FenriNo.Common.Messaging.ZEventBus;
using ZCommandBus = FenriNo.Common.Messaging.ZCommandBus;

using JalriNor;

using ZGameplayModeAns = FenriNo.Gameplay.Job.ZGameplayModeAns;
using ZNetworkJob = FenriNo.Jobs.ZNetworkJob<FenriNo.Gameplay.Job.ZGameplayModeAns>;

using ZCmdSearchOpponent = FenriNo.Common.Commands.ZCmdSearchOpponent;
using ZEventOpponentFound = FenriNo.Common.Events.ZEventOpponentFound;
using ZJobWaitEvent = FenriNo.Common.Jobs.ZJobWaitEvent<FenriNo.Common.Events.ZEventOpponentFound>;

using ZProfileDataDefenceDungeonResult = FenriNo.AppLogic.Defence.Common.Profile.ZProfileDataDefenceDungeonResult;
using ZProgressManager = FenriNo.AppLogic.Progress.Client.ZProgressManager;


#endregion

namespace FenriNo.AppLogic.Pvp.Client
{
	public class ZJobSearchOpponent : ZJob<ZGameplayModeAns>
	{      
		private readonly ZProfileDataDefenceDungeonResult _defenceDungeonResult;
		
		#region Construct, Destruct
		/// <summary>
		/// The defence dungeon result is optional and is copied into the search command.
		/// </summary>
		public ZJobSearchOpponent(ZProfileDataDefenceDungeonResult defenceDungeonResult = null)
		{
			_defenceDungeonResult = defenceDungeonResult;
		}
		#endregion

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		private IEnumerator CoExecute()
		{
			ZNetworkJob networkJob = new ZNetworkJob(new JobInner(_defenceDungeonResult), "pvp_search_opponent");

			yield return ScheduleAndWaitJob(networkJob);

			// Null settings signal failure to callers such as ZJobSkipOpponent.
			Fetch(networkJob.ans.isSuccessful ? networkJob.ans.innerAns : new ZGameplayModeAns(null));
		}

		private class JobInner : ZJobSimple<ZGameplayModeAns>
		{
			private readonly ZProfileDataDefenceDungeonResult _defenceDungeonResult;
			private Coroutine _executeCoroutine;

			#region Construct, Destruct
			public JobInner(ZProfileDataDefenceDungeonResult defenceDungeonResult = null)
			{
				_defenceDungeonResult = defenceDungeonResult;
			}
			#endregion

			protected override void DoExecute()
			{
				_executeCoroutine = StartCoroutine(CoExecute());
			}

			protected override void DoFetch(ZGameplayModeAns ans)
			{
				// Stops the polling coroutine so that an early fetch is not followed by a second
				// Fetch when the opponent event arrives later.
				if (_executeCoroutine != null)
				{
					StopCoroutine(_executeCoroutine);
				}
			}

			protected override void DoForceFetch(ZGameplayModeAns ans, ref ZIJob restoringJob)
			{
				if (_executeCoroutine != null)
				{
					StopCoroutine(_executeCoroutine);
				}
			}

			protected override ZGameplayModeAns CreateForceFetchAns(bool ansCode)
			{
				// A forced answer always carries null settings, whatever ansCode is.
				return new ZGameplayModeAns(null);
			}

			private IEnumerator CoExecute()
			{
				ZJobWaitEvent jobWaitOpponentFound =
					new ZJobWaitEvent(ZEventBus.GetBus("appLogic"));
				// The wait is scheduled before the command is published, so an event raised while
				// the command is being handled is already being waited for.
				jobWaitOpponentFound.Schedule(null);

				ZCmdSearchOpponent searchOpponentCmd = new ZCmdSearchOpponent
				{
					level = ZProgressManager.instance.currentLevel,
					defenceDungeonResult = _defenceDungeonResult
				};

				ZCommandBus.GetBus("appLogic").Publish(searchOpponentCmd);

				// WaitWhile checks the condition once per frame until the wait job has been
				// fetched.
				yield return new WaitWhile(() => !jobWaitOpponentFound.isFetched);

				Fetch(new ZGameplayModeAns(jobWaitOpponentFound.ans.message.gameplayModeSettings));
			}
		}
	}
}
