/*
 * Global manager that tracks tutorial status and the current step, and schedules the job for each
 * step. After the "application_inited" event, a not-started tutorial gets an after-init action.
 * That action subscribes to tutorial events, parses the stored step and schedules its job. Any
 * other status is only copied. Step-completed events schedule the next step's job, or the
 * completion job after the final step. Cancelled and completed events set the final status and
 * unsubscribe. Step jobs come from ZTutorialStepFactory.jobs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.Common.Jobs;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using static FenriNo.AppLogic.Tutorial.Common.Profile.ZProfileDataTutorial;

namespace FenriNo.AppLogic.Tutorial.Client
{
	public class ZTutorialManager : ZNewGlob<ZTutorialManager>,
		ZIEventHandler<ZProfileEventTutorialStepStarted>, ZIMessageHandler<ZProfileEventTutorialStepStarted>,
		ZIEventHandler<ZProfileEventTutorialStepCompleted>, ZIMessageHandler<ZProfileEventTutorialStepCompleted>,
		ZIEventHandler<ZProfileEventTutorialCancelled>, ZIMessageHandler<ZProfileEventTutorialCancelled>,
		ZIEventHandler<ZProfileEventTutorialCompleted>, ZIMessageHandler<ZProfileEventTutorialCompleted>
	{
		#region fields

		/// <summary>
		/// Prevents registering the handlers twice when the after-init action runs again.
		/// </summary>
		private bool _isSubscibed = false;
		private int _currentStepIndex;
		private Status _status;

		#endregion

		#region public methods

		public bool isCompleted => _status == Status.complete;

		/// <summary>
		/// Returns -1 once completed, whatever step was stored.
		/// </summary>
		public int currentStepIndex => isCompleted ? -1 : _currentStepIndex;

		protected override void DoLoad()
		{
			if (ZEventChainDispatcher.isAvailable)
			{
				ZEventChainDispatcher.instance.Subscribe("application_inited", OnApplicationInited, 0);
			}
		}

		protected override void DoUnload()
		{
			if (ZEventChainDispatcher.isAvailable)
			{
				ZEventChainDispatcher.instance.Unsubscribe("application_inited", OnApplicationInited);
			}
		}

		public IEnumerable<int> GetSteps()
		{
			// Step numbers in the dictionary's enumeration order.
			return ZTutorialStepFactory.jobs.Keys;
		}

		#endregion

		#region ZIMessageHandler<ZProfileEventTutorialStepStarted> implementation

		public void Handle(AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialStepStarted message)
		{
			_currentStepIndex = message.step;
		}

		#endregion

		#region ZIMessageHandler<ZProfileEventTutorialStepCompleted> implementation

		public void Handle(AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialStepCompleted message)
		{
			// The final step is the last key the dictionary enumerates. Completing step 17
			// schedules step 18, and completing 18 or any higher step schedules the completion
			// job.
			var lastStep = ZTutorialStepFactory.jobs.Last().Key;

			if (message.step >= lastStep)
			{
				CompleteTutorial();
				return;
			}

			// The current status is passed through unchanged. UpdateTutorial schedules the next
			// job only while that status is notStarted.
			UpdateTutorial(_status, message.step + 1);
		}

		#endregion

		#region ZIMessageHandler<ZProfileEventTutorialCancelled> implementation

		public void Handle(AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialCancelled message)
		{
			_status = Status.Cancelled;
			_currentStepIndex = -1;
			UnSubscribe();
		}

		#endregion

		#region ZIMessageHandler<ZProfileEventTutorialCompleted> implementation

		public void Handle(AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialCompleted message)
		{
			_status = Status.complete;
			_currentStepIndex = -1;
			UnSubscribe();
		}

		#endregion

		#region private methods

		private IEnumerator OnApplicationInited(ZEventContext eventContext)
		{
			// Waits one frame before reading the profile.
			yield return null;
			var profile = ZProfileManager.instance.profile;
			if (profile.tutorial.status == Status.notStarted)
			{
				ZInitializeManager.instance.afterInitAction = () =>
				{
					if (!_isSubscibed)
						Subscribe();

					var stepIndex = -1;
					var step = ZProfileManager.instance.profile.tutorial.currentStep;
					// The stored step is a string. "7" parses directly, and "step_7" parses to 7
					// after the prefix is stripped. Any other text leaves stepIndex at 0, which
					// UpdateTutorial raises to step 1.
					if (!int.TryParse(step, out stepIndex))
					{
						step = step.Replace("step_", "");
						int.TryParse(step, out stepIndex);
					}

					UpdateTutorial(ZProfileManager.instance.profile.tutorial.status, stepIndex);
				};
			}
			else
			{
				_status = profile.tutorial.status;
				// Clears the after-init action, so no tutorial step is scheduled for a profile
				// that has left notStarted.
				ZInitializeManager.instance.afterInitAction = null;
			}
		}

		private void Subscribe()
		{
			var bus = ZEventBus.GetBus();
			bus.RegisterHandler<AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialStepStarted>(this);
			bus.RegisterHandler<AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialStepCompleted>(this);
			bus.RegisterHandler<AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialCancelled>(this);
			bus.RegisterHandler<AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialCompleted>(this);

			_isSubscibed = true;
		}

		private void UnSubscribe()
		{
			var bus = ZEventBus.GetBus();

			bus.UnRegisterHandler<AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialStepStarted>(this);
			bus.UnRegisterHandler<AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialStepCompleted>(this);
			bus.UnRegisterHandler<AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialCancelled>(this);
			bus.UnRegisterHandler<AppLogic.Tutorial.Common.Profile.ZProfileEventTutorialCompleted>(this);

			_isSubscibed = false;
		}

		private void UpdateTutorial(Status status, int index)
		{
			_status = status;
			_currentStepIndex = index;
			// Only a notStarted status schedules a job. Indexes of zero or below start at step 1.
			if (status == Status.notStarted)
			{
				if (_currentStepIndex <= 0)
					_currentStepIndex = 1;
				GetJob(_currentStepIndex).Schedule(null);
			}
		}

		private void CompleteTutorial()
		{
			var job = new ZJobTutorialComplete();
			job.Schedule(null);
		}

		private ZIJob GetJob(int index)
		{
			var func = default(Func<ZJobBaseTutorialStep>);
			if (ZTutorialStepFactory.jobs.TryGetValue(index, out func))
				return func.Invoke();

			// A step number with no factory entry gets a ZJobTutorialStepComplete job for that
			// number instead of a step job.
			return new ZJobTutorialStepComplete(index);
		}

		#endregion
	}
}
