/*
 * Asks the profile to add keys and waits for the outcome. It registers for keys-changed and
 * keys-change-failed events on the "appLogic" event bus, publishes the earn command on the
 * "appLogic" command bus, and waits until either handler stores an event. After unregistering, it
 * passes that event and any failure error text to Fetch. The requested amount stays readable
 * through keysCount.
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

	public class ZJobTryEarnKeys : Jobs.ZNetworkJob<ZAnsProfileEvent>,
		ZIEventHandler<ZProfileEventKeysChanged>, ZIEventHandler<ZProfileEventKeysChangeFailed>
	{
		private readonly int _keys;
		private readonly string _source;
		private readonly Dictionary<string, object> _context;
		private ZProfileEvent _message;
		private string _error;

		public ZJobTryEarnKeys(int keys, string source, Dictionary<string, object> context = null)
		{
			_keys = keys;
			_source = source;
			_context = context;
			_needShowPopup = false;
			// Switches off the inherited popup and internet-check flags for this job.
			_needCheckInternet = false;
		}

		/// <summary>
		/// Returns the key count passed to the constructor, not the profile's current keys.
		/// </summary>
		public int keysCount
		{
			get { return _keys; }
		}

		protected override IEnumerator CoExecute()
		{
			// Registering first lets an answer raised synchronously by Publish still be caught.
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventKeysChanged>(this);
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventKeysChangeFailed>(this);
			_message = null;
			_error = string.Empty;
			var command = new ZProfileCmdTryEarnKeys { value = _keys, source = _source, context = _context?.ToDictionary(x => x.Key, x => System.Convert.ToString(x.Value)) };
			FenriNo.Common.Messaging.ZCommandBus.GetBus("appLogic").Publish(command);
			// Waits frame by frame until a handler sets _message. A failure event also sets
			// _error.
			yield return new WaitWhile(() => _message == null);
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventKeysChanged>(this);
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventKeysChangeFailed>(this);
			Fetch(new ZAnsProfileEvent(_message, _error));
		}

		public void Handle(ZProfileEventKeysChanged message)
		{
			_message = message;
		}

		public void Handle(ZProfileEventKeysChangeFailed message)
		{
			_message = message;
			_error = message.error;
		}
	}
}
