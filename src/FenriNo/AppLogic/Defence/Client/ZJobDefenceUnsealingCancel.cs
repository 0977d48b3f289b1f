/*
 * Cancels the running unsealing by publishing a parameterless ZProfileCmdDefenceUnsealingCancel
 * and waiting for either the cancelled or cancel-failed event. Both handlers are registered before
 * publishing and removed once one of them has set _message. The job then completes with that event
 * and the error text that only the failure handler fills.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;

namespace FenriNo.AppLogic.Defence.Client
{
	public class ZJobDefenceUnsealingCancel : ZJob<ZAnsProfileEvent>, ZIEventHandler<ZProfileEventDefenceUnsealingCancelled>, ZIEventHandler<ZProfileEventDefenceUnsealingCancelFailed>
    {
        private string _error;
		private ZProfileEvent _message;

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		public void Handle(ZProfileEventDefenceUnsealingCancelled message)
		{
			_message = message;
		}

		public void Handle(ZProfileEventDefenceUnsealingCancelFailed message)
		{
            _error = message.error;
            _message = message;
        }

		private IEnumerator CoExecute()
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingCancelled>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingCancelFailed>(this);

			var command = new ZProfileCmdDefenceUnsealingCancel();
			ZCommandBus.GetBus("appLogic").Publish(command);

			// WaitWhile re-checks its condition every frame, so the coroutine resumes in the first
			// frame after a handler has stored a reply.
			yield return new WaitWhile(() => _message == null);

			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingCancelled>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingCancelFailed>(this);

			Fetch(new ZAnsProfileEvent(_message, _error));
		}
	}
}
