/*
 * Starts unsealing through the profile command bus. CoExecute clears the last reply, registers for
 * the started and start-failed events, publishes a ZProfileCmdDefenceUnsealingStart without
 * parameters, and waits. Whichever handler runs first sets _message, which ends the wait; the
 * coroutine then unregisters both handlers and completes with that event and _error, which only
 * the failure handler fills.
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
	public class ZJobDefenceUnsealingStart : ZJob<ZAnsProfileEvent>, ZIEventHandler<ZProfileEventDefenceUnsealingStarted>, ZIEventHandler<ZProfileEventDefenceUnsealingStartFailed>
    {
        private string _error;
        private ZProfileEvent _message;

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		public void Handle(ZProfileEventDefenceUnsealingStarted message)
		{
			_message = message;
		}

		public void Handle(ZProfileEventDefenceUnsealingStartFailed message)
		{
            _error = message.error;
            _message = message;
        }

		private IEnumerator CoExecute()
		{
		    // Without this reset, a reply kept from an earlier run would let the wait below finish
		    // before the new command is answered.
		    _message = null;

			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingStarted>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingStartFailed>(this);

			var command = new ZProfileCmdDefenceUnsealingStart();
			ZCommandBus.GetBus("appLogic").Publish(command);

			yield return new WaitWhile(() => _message == null);

			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingStarted>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingStartFailed>(this);

			Fetch(new ZAnsProfileEvent(_message, _error));
		}
	}
}
