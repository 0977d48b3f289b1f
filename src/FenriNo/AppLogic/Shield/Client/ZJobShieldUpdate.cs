/*
 * Runs a job that asks the profile for a shield update and finishes once the matching
 * shield-updated event arrives. DoExecute starts a coroutine that registers this object on the
 * appLogic event bus and publishes the update command. It then waits until Handle sets the answer
 * flag and stores the end time, unregisters, and fetches a successful answer carrying that end
 * time.
 */
using System;
using System.Collections;
using FenriNo.AppLogic.Shield.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Shield.Client
{
	public class ZJobShieldUpdate : ZJob<ZShieldAns>, ZIEventHandler<ZProfileEventShieldUpdated>
	{
		#region Private Fields

		private bool _hasAnswer;
		private DateTime _endTime;

		#endregion

		#region Public Methods

		public void Handle(ZProfileEventShieldUpdated message)
		{
			_hasAnswer = true;
			_endTime = message.endTime;
		}

		#endregion

		#region ZJob Protected Methods

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		#endregion

		#region Private Methods

		IEnumerator CoExecute()
		{
			// Registering before publishing means an event raised while the command is being
			// handled still reaches Handle.
			ZEventBus.GetBus("appLogic").RegisterHandler(this);

			_hasAnswer = false;
			ZProfileCmdShieldUpdate cmdShieldUpdate = new ZProfileCmdShieldUpdate();
			ZCommandBus.GetBus("appLogic").Publish(cmdShieldUpdate);

			yield return new UnityEngine.WaitWhile(() => !_hasAnswer);

			ZEventBus.GetBus("appLogic").UnRegisterHandler(this);
			Fetch(new ZShieldAns(true, _endTime));
		}

		#endregion
	}
}
