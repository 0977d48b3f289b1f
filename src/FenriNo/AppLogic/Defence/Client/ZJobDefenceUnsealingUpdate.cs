/*
 * Publishes a parameterless ZProfileCmdDefenceUnsealingUpdate and waits for the profile layer to
 * report either progress or completion of unsealing. Both replies count as an answer: each handler
 * sets _hasAnswer and keeps its event in _resultEvent. The coroutine then finishes with that event
 * and an empty error string.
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
	public class ZJobDefenceUnsealingUpdate : ZJob<ZAnsProfileEvent>, ZIEventHandler<ZProfileEventDefenceUnsealingUpdated>, ZIEventHandler<ZProfileEventDefenceUnsealingCompleted>
    {
		private bool _hasAnswer;
		private ZProfileEvent _resultEvent;

		public void Handle(ZProfileEventDefenceUnsealingUpdated message)
		{
			_hasAnswer = true;
		    _resultEvent = message;
        }

		public void Handle(ZProfileEventDefenceUnsealingCompleted message)
		{
			_hasAnswer = true;
            _resultEvent = message;
        }

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		private IEnumerator CoExecute()
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingUpdated>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);

			// The flag is reset before publishing so that a value left true by an earlier run
			// cannot end the wait before a new reply arrives.
			_hasAnswer = false;

			var command = new ZProfileCmdDefenceUnsealingUpdate();
			ZCommandBus.GetBus("appLogic").Publish(command);

			yield return new WaitWhile(() => !_hasAnswer);

			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingUpdated>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);

			Fetch(new ZAnsProfileEvent(_resultEvent, ""));
		}
	}
}
