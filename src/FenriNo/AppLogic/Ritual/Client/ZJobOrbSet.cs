/*
 * Puts the source widget's orb value into the target slot by publishing a profile command, then
 * holds the coroutine until the matching profile event arrives.
 */
using System.Collections;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;

namespace FenriNo.AppLogic.Ritual.Client
{
	public class ZJobOrbSet : ZJobOrbAction, ZIEventHandler<ZProfileEventOrbSet>
	{
		int _newSlotId;
		bool _hasAnswer;

		public ZJobOrbSet(ZUiOrbSlotWidget from, ZUiOrbSlotWidget to) : base(from, to)
		{
		}

		protected override IEnumerator CoExecute()
		{
			// Registered before publishing, so an answer raised during Publish is not missed.
			ZEventBus.GetBus("appLogic")
				.RegisterHandler(this);

			_hasAnswer = false;

			// Both widgets must be non-null here, unlike the null-tolerant check in the base
			// class.
			var cmd = new ZProfileCmdOrbSet {
				slotId = _to.slotId,
				value  = _from.orbValue,
			};
			ZCommandBus.GetBus("appLogic")
				.Publish(cmd);
			// NO MORE MANIPULATIONS UNTIL WE GET ANSWER!!!
			yield return new UnityEngine.WaitWhile(() => !_hasAnswer);

			ZEventBus.GetBus("appLogic")
				.UnRegisterHandler(this);
		}

		public void Handle(ZProfileEventOrbSet message)
		{
			_hasAnswer = true;
			_newSlotId = message.slotId;
		}
	}
}
