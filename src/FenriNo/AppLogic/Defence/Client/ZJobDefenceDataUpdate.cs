/*
 * Sends a caller-supplied profile command on the appLogic command bus, waits for the TEvent reply
 * that carries the same transaction id, and completes the job with that event and an empty error
 * string. DoExecute starts the coroutine, which registers this job as a handler before it
 * publishes the command, so the matching Handle call can set _message and end the wait.
 */
using System;
using System.Collections;
using UnityEngine;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Defence.Common.Profile;

namespace FenriNo.AppLogic.Defence.Client
{
	public class ZJobDefenceDataUpdate<TEvent> : ZJob<ZAnsProfileEvent>, ZIEventHandler<TEvent> where TEvent : ZProfileEvent
	{
	    private TEvent _message;
	    private ZProfileCmd _command;

        public ZJobDefenceDataUpdate(ZProfileCmd command)
        {
            _command = command;
        }
        
        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

		public void Handle(TEvent message)
		{
		    // Replies to other commands reach this handler too; only the one whose transactionId
		    // matches the id assigned in CoExecute is kept.
		    if (message.transactionId == _command.transactionId)
		    {
		        _message = message;
            }
		}

        private IEnumerator CoExecute()
        {
            ZEventBus.GetBus("appLogic").RegisterHandler<TEvent>(this);

            // A fresh id replaces any id the caller set, so each run matches only its own reply.
            _command.transactionId = Guid.NewGuid().ToString("N");
            ZCommandBus.GetBus("appLogic").Publish(_command);

            yield return new WaitWhile(() => _message == null);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<TEvent>(this);

            Fetch(new ZAnsProfileEvent(_message, ""));
        }
    }
}
