/*
 * Asks the profile to add a number of power-ups of one type and waits for the answer. The job
 * listens for power-up changed and change-failed events on the "appLogic" event bus, publishes its
 * command on the "appLogic" command bus, and waits until a handler stores an event. It then stops
 * listening and passes the event and any error text to Fetch.
 */
namespace FenriNo.AppLogic.Consumables.Client
{
	using System.Collections;
	using UnityEngine;
	using JalriNor.Skeleton;
	using FenriNo.AppLogic.Consumables.Common.Profile;
	using FenriNo.Common.Settings.Gameplay.PowerUp;
	using FenriNo.Gameplay.Controller;
	using FenriNo.Profile.Client;
	using FenriNo.AppLogic.Profile.Common;
	using FenriNo.Skeleton.Commands;
	using FenriNo.Skeleton.Events;
	using FenriNo.Skeleton.Messages;
	using ZGpPowerUpType = FenriNo.AppLogic.Consumables.Common.Settings.ZGpPowerUpType;

	public class ZJobTryEarnPowerUp : Jobs.ZNetworkJob<ZAnsProfileEvent>,
		ZIEventHandler<ZProfileEventPowerUpChanged>, ZIEventHandler<ZProfileEventPowerUpChangeFailed>
	{
		private int _count;
		private ZGpPowerUpType _powerUpType;
		private ZProfileEvent _message;
		private string _error;

		public ZJobTryEarnPowerUp(ZGpPowerUpType powerUpType, int count)
		{
			_powerUpType = powerUpType;
			_count = count;
			_needShowPopup = false;
			// Disables the inherited popup and internet-check flags for this job.
			_needCheckInternet = false;
		}

		protected override IEnumerator CoExecute()
		{
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventPowerUpChanged>(this);
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventPowerUpChangeFailed>(this);
			_message = null;
			_error = string.Empty;
			// Only the type and count are sent. This command has no source or context.
			var command = new ZProfileCmdTryEarnPowerUp { powerUpType = _powerUpType, count = _count };
			FenriNo.Common.Messaging.ZCommandBus.GetBus("appLogic").Publish(command);
			// Resumes once either handler has stored an event, checked each frame.
			yield return new WaitWhile(() => _message == null);
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventPowerUpChanged>(this);
			FenriNo.Common.Messaging.ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventPowerUpChangeFailed>(this);
			Fetch(new ZAnsProfileEvent(_message, _error));
		}

		public void Handle(ZProfileEventPowerUpChanged message)
		{
			_message = message;
		}

		public void Handle(ZProfileEventPowerUpChangeFailed message)
		{
			_message = message;
			_error = message.error;
		}
	}
}
