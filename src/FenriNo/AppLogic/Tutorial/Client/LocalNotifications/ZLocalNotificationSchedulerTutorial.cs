/*
 * Keeps one "tutorial not complete" local notification pending while the tutorial is in progress.
 * Its id is kept in player prefs rather than in a field, so it survives restarts and can be found
 * and cancelled in a later session. Each tutorial start and each step start cancels the pending
 * reminder and schedules a new one six hours ahead, which pushes the reminder back. Completion
 * cancels it without rescheduling. DoSetup registers the three bus handlers and clears a leftover
 * reminder when the tutorial is already finished. DoCleanup removes the handlers.
 */
using System;
using FenriNo.AppLogic.LocalNotifications.Client;
using FenriNo.AppLogic.Tutorial.Client;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Localization;
using JalriNor.LocalNotifications;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client.LocalNotifications
{
	public class ZLocalNotificationSchedulerTutorial : ZLocalNotificationSchedulerComponent,
		ZIEventHandler<ZProfileEventTutorialStarted>, ZIMessageHandler<ZProfileEventTutorialStarted>,
		ZIEventHandler<ZProfileEventTutorialStepStarted>, ZIMessageHandler<ZProfileEventTutorialStepStarted>,
		ZIEventHandler<ZProfileEventTutorialCompleted>, ZIMessageHandler<ZProfileEventTutorialCompleted>
	{
		/// <summary>
		/// Delay added to the current UTC time. A step started at 10:00 UTC gives a fire time of
		/// 16:00 UTC, unless another step starts first and replaces it.
		/// </summary>
		private static readonly TimeSpan _duration = new TimeSpan(6, 0, 0);
		private const string _notCompleteNotificationIdKey = "tutorial_not_complete_notification_id";

		/// <summary>
		/// Returns -1 when no id is stored. HasNotCompleteNotification treats any id that is not
		/// positive as "no reminder".
		/// </summary>
		public int notCompleteNotificationId
		{
			get
			{
				return ZPlayerPrefs.GetInt(_notCompleteNotificationIdKey, -1);
			}
			private set
			{
				ZPlayerPrefs.SetInt(_notCompleteNotificationIdKey, value);
			}
		}

		protected override void DoSetup()
		{
			var bus = ZEventBus.GetBus();
			bus.RegisterHandler<ZProfileEventTutorialStarted>(this);
			bus.RegisterHandler<ZProfileEventTutorialStepStarted>(this);
			bus.RegisterHandler<ZProfileEventTutorialCompleted>(this);

			// Covers a tutorial that finished while this component was not listening, for example
			// in an earlier session, so its stale reminder does not fire.
			if (ZNewGlob<ZTutorialManager>.instance.isCompleted && HasNotCompleteNotification()) CancelNotCompleteNotification();
		}

		protected override void DoCleanup()
		{
			var bus = ZEventBus.GetBus();
			bus.UnRegisterHandler<ZProfileEventTutorialStarted>(this);
			bus.UnRegisterHandler<ZProfileEventTutorialStepStarted>(this);
			bus.UnRegisterHandler<ZProfileEventTutorialCompleted>(this);
		}

		#region ZIMessageHandler<ZProfileEventTutorialStarted> implementation

		public void Handle(ZProfileEventTutorialStarted message)
		{
			// Cancels before scheduling so at most one tracked reminder exists, because each
			// schedule creates a new id and overwrites the stored one.
			if (HasNotCompleteNotification()) CancelNotCompleteNotification();
			ScheduleNotCompleteNotification(_duration);
		}

		#endregion

		#region ZIMessageHandler<ZProfileEventTutorialStepStarted> implementation

		public void Handle(ZProfileEventTutorialStepStarted message)
		{
			if (HasNotCompleteNotification()) CancelNotCompleteNotification();
			ScheduleNotCompleteNotification(_duration);
		}

		#endregion

		#region ZIMessageHandler<ZProfileEventTutorialCompleted> implementation

		/// <summary>
		/// Completion only cancels; nothing is scheduled again, so no reminder remains after the
		/// tutorial ends.
		/// </summary>
		public void Handle(ZProfileEventTutorialCompleted message)
		{
			if (HasNotCompleteNotification()) CancelNotCompleteNotification();
		}

		#endregion

		#region privat methods

		private bool HasNotCompleteNotification()
		{
			// Needs both a positive stored id and the scheduler still reporting it. If the
			// scheduler no longer has the id, nothing is cancelled and the stored key is left in
			// place.
			return notCompleteNotificationId > 0 && scheduler.HasScheduledNotification(notCompleteNotificationId);
		}

		private void CancelNotCompleteNotification()
		{
			scheduler.TryCancelNotificaiton(notCompleteNotificationId);
			// Removing the key makes the getter fall back to -1.
			ZPlayerPrefs.DeleteKey(_notCompleteNotificationIdKey);
		}

		private void ScheduleNotCompleteNotification(TimeSpan duration)
		{
			// The new id is written to player prefs before the schedule call, so later checks and
			// cancels use this id.
			notCompleteNotificationId = ZLocalNotificationIdUtility.NewId();
			string title = ZLocalization.String("notification_title_tutorial_not_complete");
			string message = ZLocalization.String("notification_text_tutorial_not_complete");
			// Light and sound are on and vibration is off. fireTime is an absolute UTC moment, not
			// a delay.
			scheduler.TryScheduleNotification(new ZLocalNotification
			{
				id = notCompleteNotificationId,
				title = title,
				message = message,
				hasLight = true,
				hasSound = true,
				hasVibration = false,
				fireTime = ZNewGlob<ZTimeManager>.instance.nowUtc + duration
			});
		}

		#endregion
	}
}
