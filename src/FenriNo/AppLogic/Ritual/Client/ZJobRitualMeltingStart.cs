/*
 * Starts and polls the ritual's melting phase through the command and event buses. The start job
 * registers for both a success event and a failure event, publishes a start command and waits for
 * either. It then fetches a ZAnsRitual that carries the duration and gem cost, or an error; its
 * handlers are removed in DoFetch. The update job publishes an update command and wraps the first
 * updated event it receives in a ZAnsProfileEvent.
 */
using System;
using System.Collections;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Ritual.Client
{
    public class ZAnsRitual : ZAns
    {
        public TimeSpan duration    { get; private set; }
        public int      gemsToComplete { get; private set; }
        
        public string error { get; private set; }
        /// <summary>
        /// Success means empty error text; the error constructor leaves duration at TimeSpan.Zero
        /// and gemsToComplete at 0.
        /// </summary>
        public override bool isSuccessful => string.IsNullOrEmpty(error);

        public ZAnsRitual(TimeSpan duration, int gemsToComplete)
        {
            this.duration      = duration;
            this.gemsToComplete= gemsToComplete;
            error              = string.Empty;
        }

        public ZAnsRitual(string error)
        {
            this.error = error;
        }
    }

	//////////////////////////////////////////////////////////////////////////

	public class ZJobRitualMeltingStart : ZJob<ZAnsRitual>,
		            ZIEventHandler<ZProfileEventRitualMeltingStarted>,
	                ZIEventHandler<ZProfileEventRitualStartFailed>
	{
        bool _hasAnswer;
        TimeSpan _duration;
		int _gemsToComplete;
        /// <summary>
        /// Stays null unless the failure event arrives, so a success event alone leads to the
        /// duration branch below.
        /// </summary>
        string _error;

		/// <summary>
		/// Both handlers are registered before the coroutine publishes the command.
		/// </summary>
		protected override void DoExecute()
		{
			ZEventBus.GetBus("appLogic")
				.RegisterHandler(this as ZIEventHandler<ZProfileEventRitualMeltingStarted>);
			ZEventBus.GetBus("appLogic")
				.RegisterHandler(this as ZIEventHandler<ZProfileEventRitualStartFailed>);

			StartCoroutine(CoExecute());
		}

		protected override void DoFetch(ZAnsRitual ans)
		{
			ZEventBus.GetBus("appLogic")
				.UnRegisterHandler(this as ZIEventHandler<ZProfileEventRitualMeltingStarted>);
			ZEventBus.GetBus("appLogic")
				.UnRegisterHandler(this as ZIEventHandler<ZProfileEventRitualStartFailed>);
		}

		public void Handle(ZProfileEventRitualMeltingStarted message)
		{
			_hasAnswer  = true;
			_duration   = message.duration;
			_gemsToComplete = message.gemsToComplete;
		}

		public void Handle(ZProfileEventRitualStartFailed message)
		{
			_hasAnswer = true;
			_error = message.error;
		}

		IEnumerator CoExecute()
		{
			_hasAnswer  = false;

			var cmd     = new ZProfileCmdRitualMeltingStart();
			ZCommandBus.GetBus("appLogic")
				.Publish(cmd);

			yield return new UnityEngine.WaitWhile(() => !_hasAnswer);

			// If both events arrived, the error wins, because only _error is checked here.
			if(string.IsNullOrEmpty(_error))
				Fetch(new ZAnsRitual(_duration, _gemsToComplete));
            else
				Fetch(new ZAnsRitual(_error));
			
			ZNewGlob<ZSfxManager>.instance.Play("ritual_process_screen", true, 0.4f, 0f, 0f);
			ZNewGlob<ZSfxManager>.instance.Play("ritual_process_fire", true, 1f, 0f, 0f);
		}
	}

	//////////////////////////////////////////////////////////////////////////

	public class ZJobRitualMeltingUpdate : ZJob<ZAnsProfileEvent>,
		ZIEventHandler<ZProfileEventRitualMeltingUpdated>
	{
		ZProfileEventRitualMeltingUpdated _message;

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		public void Handle(ZProfileEventRitualMeltingUpdated message)
		{
            _message = message;
		}

		IEnumerator CoExecute()
		{
            // Cleared first because a null message is the wait condition; otherwise a message left
            // from an earlier run would end the wait at once.
            _message = null;
			ZEventBus.GetBus("appLogic")
				.RegisterHandler(this as ZIEventHandler<ZProfileEventRitualMeltingUpdated>);

			var cmd     = new ZProfileCmdRitualMeltingUpdate();
			ZCommandBus.GetBus("appLogic")
				.Publish(cmd);
            
			yield return new UnityEngine.WaitWhile(() => _message == null);

			ZEventBus.GetBus("appLogic")
				.UnRegisterHandler(this as ZIEventHandler<ZProfileEventRitualMeltingUpdated>);
            
			// The fetched answer wraps the received event with an empty string as its second
			// argument.
			Fetch(new ZAnsProfileEvent(_message, ""));
		}
	}
}
