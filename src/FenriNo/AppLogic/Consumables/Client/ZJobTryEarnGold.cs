/*
 * Asks the profile to add gold and hands back the resulting event. The job subscribes to
 * gold-changed and gold-change-failed events on the "appLogic" event bus, publishes the earn
 * command on the "appLogic" command bus, and waits until either handler stores an event in
 * _message. It then unsubscribes and passes the event, plus the error text that only a failure
 * sets, to Fetch.
 */
namespace FenriNo.AppLogic.Consumables.Client
{
	using System.Collections;
	using System.Linq;
	using System.Collections.Generic;
	using UnityEngine;
	using JalriNor.Skeleton;
	using FenriNo.AppLogic.Consumables.Common.Profile;
	using FenriNo.Gameplay.Controller;
	using FenriNo.Profile.Client;
	using FenriNo.AppLogic.Profile.Common;
	using FenriNo.Skeleton.Commands;
	using FenriNo.Skeleton.Events;
	using FenriNo.Skeleton.Messages;

	public class ZJobTryEarnGold : Jobs.ZNetworkJob<ZAnsProfileEvent>,
		ZIEventHandler<ZProfileEventGoldChanged>, ZIEventHandler<ZProfileEventGoldChangeFailed>
	{
		private readonly int _value;
		private readonly string _source;
		private readonly Dictionary<string, object> _context;
		private ZProfileEvent _message;
		private string _error;

		public ZJobTryEarnGold(int value, string source, Dictionary<string, object> context = null)
		{
			_value = value;
			_source = source;
			_context = context;
			// Turns off the inherited popup and internet-check flags for this job.
			_needShowPopup = false;
			_needCheckInternet = false;
		}

		protected override IEnumerator CoExecute()
		{
			// Subscribing before publishing means an answer that arrives during Publish is not
			// lost.
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventGoldChanged>(this);
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventGoldChangeFailed>(this);
			// Resetting both fields makes each run wait for a new event, and leaves the error
			// empty on success.
			_message = null;
			_error = string.Empty;
			var command = new ZProfileCmdTryEarnGold { value = _value, source = _source, context = _context?.ToDictionary(x => x.Key, x => System.Convert.ToString(x.Value)) };
			FenriNo.Common.Messaging.ZCommandBus.GetBus("appLogic").Publish(command);
			// The coroutine resumes on the first frame after either handler has stored an event.
			yield return new WaitWhile(() => _message == null);
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventGoldChanged>(this);
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventGoldChangeFailed>(this);
			Fetch(new ZAnsProfileEvent(_message, _error));
		}

		public void Handle(ZProfileEventGoldChanged message)
		{
			_message = message;
		}

		public void Handle(ZProfileEventGoldChangeFailed message)
		{
			_message = message;
			_error = message.error;
		}
	}
}
