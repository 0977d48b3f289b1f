/*
 * Asks the profile to unlock one orb slot and reports whether the unlock event named that slot.
 */
using System.Collections;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Commands;
using FenriNo.Settings.UnlockConditions;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;

namespace FenriNo.AppLogic.Ritual.Client
{
	public class ZJobUnlockSlot : ZJob<ZAnsSimple>,
		ZIEventHandler<ZProfileEventOrbSlotUnlocked>
	{
		bool _hasProfileAnswer;
		int _slotId;
		ZIUnlockCondition _unlockCondition;
		bool _unlockResult;

		public ZJobUnlockSlot(int slotId)
		{
			_slotId = slotId;
		}

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		public void Handle(ZProfileEventOrbSlotUnlocked message)
		{
			_hasProfileAnswer = true;
			// Any unlock event ends the wait, but the result is true only on a matching id:
			// requesting slot 4 and receiving slot 2 yields false.
			_unlockResult = message.slotId == _slotId;
		}

		IEnumerator CoExecute()
		{
			ZEventBus.GetBus("appLogic")
				.RegisterHandler(this as ZIEventHandler<ZProfileEventOrbSlotUnlocked>);
			// Cleared after registering and before publishing, so the WaitUntil below needs a
			// fresh event.
			_hasProfileAnswer = false;
			var cmd = new ZProfileCmdUnlockOrbSlot {
				slotId = _slotId
			};
			ZCommandBus.GetBus("appLogic")
				.Publish(cmd);
			yield return new UnityEngine.WaitUntil(() => _hasProfileAnswer);
			ZEventBus.GetBus("appLogic")
				.UnRegisterHandler(this as ZIEventHandler<ZProfileEventOrbSlotUnlocked>);
			Fetch(new ZAnsSimple(_unlockResult));
		}
	}
}
