/*
 * Requests the sale of one defence map through the profile command bus and completes with
 * whichever of the sold or sell-failed events comes back. CoExecute registers both handlers,
 * publishes ZProfileCmdDefenceMapSell for the map given to the constructor, and waits until a
 * handler stores a reply in _message. It then unregisters both handlers and passes the reply and
 * _error on through Fetch.
 */
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;

namespace FenriNo.AppLogic.Defence.Client
{
	public class ZJobDefenceMapSell : ZJob<ZAnsProfileEvent>, ZIEventHandler<ZProfileEventDefenceMapSold>, ZIEventHandler<ZProfileEventDefenceMapSellFailed>
    {
        private string _error;
		private ZDefenceMapBaseSettings _map;
		private ZProfileEvent _message;

		public ZJobDefenceMapSell(ZDefenceMapBaseSettings map)
		{
			_map = map;
		}

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		public void Handle(ZProfileEventDefenceMapSold message)
		{
			_message = message;
		}

		public void Handle(ZProfileEventDefenceMapSellFailed message)
		{
            // The error is stored before _message, so it is already in place when the non-null
            // message ends the wait in CoExecute.
            _error = message.error;
            _message = message;
        }

		private IEnumerator CoExecute()
		{
		    _message = null;

			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapSold>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapSellFailed>(this);

			var command = new ZProfileCmdDefenceMapSell
			{
				map = _map
			};
			ZCommandBus.GetBus("appLogic").Publish(command);

			yield return new WaitWhile(() => _message == null);

			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapSold>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapSellFailed>(this);

			Fetch(new ZAnsProfileEvent(_message, _error));
		}
	}
}
