/*
 * Asks the profile layer to add a list of defence maps and turns its success or failure event into
 * the job's answer. CoExecute clears the previous reply, registers for both outcome events,
 * publishes a ZProfileCmdDefenceMapAdd built from the constructor arguments, and suspends until
 * either Handle sets _message. It then unregisters both handlers and completes with the event plus
 * any error text taken from the failure event.
 */
using System.Collections;
using System.Collections.Generic;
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
	public class ZJobDefenceMapAdd : ZJob<ZAnsProfileEvent>, ZIEventHandler<ZProfileEventDefenceMapAdded>, ZIEventHandler<ZProfileEventDefenceMapAddFailed>
    {
		private ZProfileEvent _message;
        private string _error;
		private List<ZDefenceMapBaseSettings> _maps;
		private readonly string _source;
		/// <summary>
		/// Optional; stays null when the constructor gets no context, and is put into the command
		/// as is.
		/// </summary>
		private readonly Dictionary<string, string> _context;

		public ZJobDefenceMapAdd(List<ZDefenceMapBaseSettings> maps, string source, Dictionary<string, string> context = null)
		{
		    _maps = maps;
			_source = source;
			_context = context;
		}

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		public void Handle(ZProfileEventDefenceMapAdded message)
		{
			_message = message;
		}

		public void Handle(ZProfileEventDefenceMapAddFailed message)
		{
			_message = message;
            _error = message.error;
		}

		private IEnumerator CoExecute()
		{
		    _message = null;

			// Both handlers are registered before the command is published so that a reply sent in
			// answer to it is not missed.
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapAdded>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceMapAddFailed>(this);

			var command = new ZProfileCmdDefenceMapAdd
			{
				maps = _maps,
				source = _source,
				context = _context
			};
			ZCommandBus.GetBus("appLogic").Publish(command);

			yield return new WaitWhile(() => _message == null);

			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapAdded>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceMapAddFailed>(this);

			Fetch(new ZAnsProfileEvent(_message, _error));
		}
	}
}
