/*
 * Swaps the orbs of two slots by publishing a swap command and holding the coroutine until the
 * swapped event arrives.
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
	public class ZJobOrbSwap : ZJobOrbAction, ZIEventHandler<ZProfileEventOrbsSwapped>
	{
		bool _orbSwapped;

		public ZJobOrbSwap(ZUiOrbSlotWidget from, ZUiOrbSlotWidget to) : base(from, to)
		{
		}

		protected override IEnumerator CoExecute()
		{
			ZEventBus.GetBus("appLogic")
				.RegisterHandler(this);

			// Reset before publishing; the wait below ends only once Handle has run for this
			// registration.
			_orbSwapped = false;

			var cmd = new ZProfileCmdOrbsSwap {
				fromSlotId = _from.slotId,
				 toSlotId   = _to.slotId,
			};
			ZCommandBus.GetBus("appLogic")
				.Publish(cmd);
			// NO MORE MANIPULATIONS UNTIL WE GET ANSWER!!!
			yield return new UnityEngine.WaitWhile(() => !_orbSwapped);

			// Unregistering after the wait keeps later swap events from reaching this finished
			// job.
			ZEventBus.GetBus("appLogic")
				.UnRegisterHandler(this);
		}

		public void Handle(ZProfileEventOrbsSwapped message)
		{
			_orbSwapped = true;
		}
	}
}
