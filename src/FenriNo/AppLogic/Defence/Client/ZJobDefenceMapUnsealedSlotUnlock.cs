/*
 * Asks the profile layer to unlock the unsealed slot at the index given to the constructor and
 * completes with the unlocked or unlock-failed event. The coroutine clears its earlier reply and
 * error, registers both handlers, publishes the command, and checks each frame until a handler
 * sets _message. After unregistering, it hands the event and error to Fetch.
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
	public class ZJobDefenceMapUnsealedSlotUnlock : ZJob<ZAnsProfileEvent>, ZIEventHandler<ZProfileEventDefenceMapUnsealedSlotUnlocked>, ZIEventHandler<ZProfileEventDefenceMapUnsealedSlotUnlockFailed>
    {
		private int _slotIndex;
		private ZProfileEvent _message;
		private string _error;

		public ZJobDefenceMapUnsealedSlotUnlock(int slotIndex)
		{
            _slotIndex = slotIndex;
		}

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		public void Handle(ZProfileEventDefenceMapUnsealedSlotUnlocked message)
		{
			_message = message;
		}

		public void Handle(ZProfileEventDefenceMapUnsealedSlotUnlockFailed message)
		{
            _message = message;
            _error = message.error;
        }

		private IEnumerator CoExecute()
		{
		    // If the job runs again, a stale reply would end the wait at once, and a stale error
		    // would mark a success as failed.
		    _error = null;
		    _message = null;

			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapUnsealedSlotUnlocked>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapUnsealedSlotUnlockFailed>(this);

			var command = new ZProfileCmdDefenceMapUnsealedSlotUnlock
			{
				slotIndex = _slotIndex
			};
			ZCommandBus.GetBus("appLogic").Publish(command);

			yield return new WaitWhile(() => _message == null);

			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapUnsealedSlotUnlocked>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapUnsealedSlotUnlockFailed>(this);

			Fetch(new ZAnsProfileEvent(_message, _error));
		}
	}
}
