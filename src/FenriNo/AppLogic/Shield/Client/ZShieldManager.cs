/*
 * Tracks the time left on the current profile's shield. When a profile is set, it reads the shield
 * end time, registers for shield-updated events on the appLogic bus and starts a coroutine. The
 * coroutine refreshes leftTime once a second until the end time passes, then runs ZJobShieldUpdate
 * and restarts itself if the returned end time is still in the future. Logout stops the coroutine
 * and unregisters. Shield-updated events replace the end time and start a countdown only when none
 * is running.
 */
using System;
using System.Collections;
using FenriNo.AppLogic.Shield.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Shield.Client
{
	public class ZShieldManager : ZNewGlob<ZShieldManager>, ZIEventHandler<ZProfileEventShieldUpdated>
	{
		#region Private Fields

		private DateTime _endTime;
		private UnityEngine.Coroutine _updateCoroutine;

		#endregion

		#region Public Properties

		public TimeSpan leftTime
		{
			get;
			private set;
		}

		#endregion

		#region ZNewGlob Protected Methods

		protected override void DoLoad()
		{
			this.SubscribeEvent("profile_set", OnProfileSet);
			this.SubscribeEvent("logout", OnProfileLogout);

			// If the profile manager was already initialized before this load, the profile_set
			// event has already passed, so the profile is applied directly.
			if (ZNewGlob<ZProfileManager>.instance.isInited)
			{
				OnProfileSet(null);
			}
		}

		protected override void DoUnload()
		{
			this.TryUnsubscribeEvent("profile_set", OnProfileSet);
			this.TryUnsubscribeEvent("logout", OnProfileLogout);
		}

		#endregion

		#region IEventHandler Interface

		public void Handle(ZProfileEventShieldUpdated message)
		{
			_endTime = message.endTime;
			if (_endTime > ZNewGlob<ZTimeManager>.instance.nowUtc)
			{
				if (_updateCoroutine == null)
					_updateCoroutine = StartCoroutine(CoUpdate());
			}
			else
			{
				// An end time that is now or earlier zeroes leftTime here; a running coroutine
				// would leave its loop at its next check.
				leftTime = TimeSpan.Zero;
			}
		}

		#endregion

		#region Private Methods

		private void OnProfileSet(ZEventContext eventContext)
		{
			_endTime = ZNewGlob<ZProfileManager>.instance.profile.shield.endTime;
			ZEventBus.GetBus("appLogic").RegisterHandler(this);
			_updateCoroutine = StartCoroutine(CoUpdate());
		}

		private void OnProfileLogout(ZEventContext eventContext)
		{
			if (_updateCoroutine != null)
				StopCoroutine(_updateCoroutine);
			ZEventBus.GetBus("appLogic").UnRegisterHandler(this);
		}

		private IEnumerator CoUpdate()
		{
			while (_endTime > ZNewGlob<ZTimeManager>.instance.nowUtc)
			{
				leftTime = _endTime - ZNewGlob<ZTimeManager>.instance.nowUtc;
				yield return new UnityEngine.WaitForSeconds(1f);
			}

			ZJobShieldUpdate jobShieldUpdate = new ZJobShieldUpdate();
			yield return this.ScheduleAndWaitJob(jobShieldUpdate);
			if (jobShieldUpdate.ans.endTime > ZNewGlob<ZTimeManager>.instance.nowUtc)
			{
				// The new coroutine replaces this one, so _updateCoroutine refers to whichever
				// countdown is currently running.
				_updateCoroutine = StartCoroutine(CoUpdate());
			}
			else
			{
				_updateCoroutine = null;
			}
		}

		#endregion

	}
}
