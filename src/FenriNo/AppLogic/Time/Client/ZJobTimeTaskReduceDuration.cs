using System.Collections;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Commands;
using JalriNor;

namespace FenriNo.AppLogic.Time.Client
{
	/// <summary>
	/// Takes time off a running timer (a chest unlocking, an unsealing, a melting): first the
	/// extra job that pays for it (an ad, gems), then, when that succeeded, the command that
	/// reduces the time goes to the profile on the appLogic bus, and the timer loses that time.
	/// Fails without paying when the timer is not running, and without the command when the
	/// payment failed.
	/// </summary>
	public class ZJobTimeTaskReduceDuration : ZJob<ZAnsSimple>
	{
		private readonly ZJobTimeTask _job;
		private readonly ZIJob _extraJob;
		private readonly ZICommand _command;

		public ZJobTimeTaskReduceDuration(ZJobTimeTask job, ZIJob extraJob, ZICommand command)
		{
			_job = job;
			_extraJob = extraJob;
			_command = command;
		}

		protected override IEnumerator CoExecute()
		{
			if (_job == null || !_job.isExecuting)
			{
				Fetch(new ZAnsSimple(false));
				yield break;
			}

			if (_extraJob != null)
			{
				yield return ScheduleAndWaitJob(_extraJob);
				if (!_extraJob.isSuccessful)
				{
					Fetch(new ZAnsSimple(false));
					yield break;
				}
			}

			ZCommandBus.GetBus(ZBusTag.appLogic).Publish(_command);
			// The running timer loses the same time as the profile's.
			ZProfileCmdTimeReduce reduce = _command as ZProfileCmdTimeReduce;
			if (reduce != null)
			{
				_job.ReduceDuration(reduce.value);
			}
			Fetch(new ZAnsSimple(true));
		}
	}
}
