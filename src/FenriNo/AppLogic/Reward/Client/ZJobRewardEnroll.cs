/*
 * Runs a reward enrollment as a client job. It sends a ZProfileCmdRewardEnroll on the appLogic
 * command bus and waits frame by frame until an enrolled or enroll-failed event arrives on the
 * appLogic event bus. It then finishes with a ZAnsProfileEvent that carries that event and any
 * failure reason. The Handle methods only store the incoming event, and the coroutine reads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Common.Profile;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Reward.Client
{
	public class ZJobRewardEnroll : ZJob<ZAnsProfileEvent>, ZIEventHandler<ZProfileEventRewardEnrolled>, ZIMessageHandler<ZProfileEventRewardEnrolled>, ZIEventHandler<ZProfileEventRewardEnrollFailed>, ZIMessageHandler<ZProfileEventRewardEnrollFailed>
	{
		private ZProfileEvent _message;

		private string _error;

		private readonly string _source;

		private readonly Dictionary<string, string> _context;

		private readonly ZRewardBaseSettings[] _rewards;

		public ZJobRewardEnroll(ZRewardBaseSettings[] rewards, string source, Dictionary<string, string> context = null)
		{
			_rewards = rewards;
			_source = source;
			_context = context;
		}

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		public void Handle(ZProfileEventRewardEnrolled message)
		{
			_message = message;
		}

		public void Handle(ZProfileEventRewardEnrollFailed message)
		{
			_message = message;
			// The success handler leaves _error untouched, so a first successful run answers with
			// a null error.
			_error = message.reason;
		}

		private IEnumerator CoExecute()
		{
			// Handlers are registered before the command is published, so a reply raised during
			// Publish is still caught.
			_message = null;
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventRewardEnrolled>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventRewardEnrollFailed>(this);
			ZProfileCmdRewardEnroll message = new ZProfileCmdRewardEnroll
			{
				rewards = _rewards,
				source = _source,
				context = _context
			};
			ZCommandBus.GetBus("appLogic").Publish(message);
			// WaitWhile checks the lambda once per frame. If no reply event ever arrives, Fetch is
			// never reached.
			yield return new WaitWhile(() => _message == null);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventRewardEnrolled>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventRewardEnrollFailed>(this);
			Fetch(new ZAnsProfileEvent(_message, _error));
		}
	}
}
