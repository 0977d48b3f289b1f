/*
 * Keeps the client-side chest slot state in step with chest events arriving on the "appLogic"
 * event bus. On load it registers its handlers and subscribes to "profile_set" and "logout"; if
 * the profile is already initialised at that point, it binds to it at once. Each handler changes
 * the bound ZProfileDataChest slots, and put-to-slot and rewards-consumed events are also stored
 * in a file-backed event holder. Every slot in the Unlocking state gets a ZJobTimeTask, tracked by
 * a coroutine and kept in _unlockingJobs by slot index. The query methods read that job when one
 * exists and otherwise fall back to the chest settings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Time.Client;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using TimeSpan = System.TimeSpan;

namespace FenriNo.AppLogic.Chest.Client
{
	public class ZChestManager : ZNewGlob<ZChestManager>, 
		ZIEventHandler<ZProfileEventChestRewardsConsumed>, 
		ZIEventHandler<ZProfileEventChestStarsSet>,
		ZIEventHandler<ZProfileEventChestNextTypeChanged>,
		ZIEventHandler<ZProfileEventChestPutToSlot>,
		ZIEventHandler<ZProfileEventChestUnlockingStarted>,
		ZIEventHandler<ZProfileEventChestUnlockingTimeReduced>,
		ZIEventHandler<ZProfileEventChestUnlockingCompleted>
	{
		/// <summary>
		/// Created in DoLoad and disposed in DoUnload; the put-to-slot and rewards-consumed
		/// handlers add to it even when no profile is bound.
		/// </summary>
		private ZIEventHolder<ZIEvent> _eventHolder;
		/// <summary>
		/// Null before "profile_set" and after "logout"; the handlers and queries check it before
		/// touching slots.
		/// </summary>
		private ZProfileDataChest _profileData;
		private ZChestsTableSettings _chestsTableSettings;
		private ZChestUnlockingHolderSettings _chestUnlockingHolderSettings;

		public event System.Action setup;
		public event System.Action cleanup;

		public bool isSetuped { get; private set; }
        
		public ZIEventHolder<ZIEvent> eventHolder
		{
			get { return _eventHolder; }
		}

		public ZProfileDataChest profileData
		{
			get { return _profileData; }
		}

		public ZChestsTableSettings chestsTableSettings
		{
			get
			{
				// Loaded on first access and cached; a null result is fetched again on the next
				// access.
				if (_chestsTableSettings == null)
				{
					_chestsTableSettings = ZSettingsManager.instance.GetSettings<ZChestsTableSettings>();
				}
				
				return _chestsTableSettings;
			}
		}

		protected override void DoLoad()
		{
			// The holder must exist before the handlers are registered, because two of the
			// handlers write to it.
			_eventHolder = new ZFileEventStorage<ZIEvent>(typeof(ZChestManager).FullName);
			
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestRewardsConsumed>(this);
			
			RegisterGenerationHandlers();
			RegisterUnlockingHandlers();

			this.SubscribeEvent("profile_set", OnProfileInited);
			this.SubscribeEvent("logout", OnProfileLogout);

			// Covers a profile that is already ready at load time, so setup does not wait for the
			// next "profile_set".
			if (ZProfileManager.instance.isInited)
			{
				OnProfileInited();
			}
		}

		protected override void DoUnload()
		{
			eventHolder.Dispose();
			
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestRewardsConsumed>(this);
			
			UnRegisterGenerationHandlers();
			UnRegisterUnlockingHandlers();
			
			this.TryUnsubscribeEvent("profile_set", OnProfileInited);
			this.TryUnsubscribeEvent("logout", OnProfileLogout);
		}

		/// <summary>
		/// Removes each stored event of type T through the holder; when Get returns null, nothing
		/// happens.
		/// </summary>
		public void ClearEvents<T>()
			where T : ZIEvent
		{
			var storedEvents = eventHolder.Get<T>();

			if (storedEvents != null)
			{
				for (var i = 0; i < storedEvents.Count; i++)
				{
					eventHolder.Remove(storedEvents[i]);
				}
			}
		}

		/// <summary>
		/// An unknown chest type returns null instead of throwing.
		/// </summary>
		public ZChestSettings GetChestSettings(string chestType)
		{
			if (!chestsTableSettings.chests.ContainsKey(chestType))
				return null;

			return chestsTableSettings.chests[chestType];
		}

		public void Handle(ZProfileEventChestRewardsConsumed message)
		{
			eventHolder.Add(message);

			// A slotIndex of -1 only stores the event; any other value must be a valid index into
			// slots, which is then reset to Empty.
			if (_profileData != null && message.slotIndex != -1)
			{
				var slotData = _profileData.slots[message.slotIndex];
				slotData.chestType = string.Empty;
				slotData.state = ZProfileDataChestSlot.State.Empty;
			}
		}

		/// <summary>
		/// The default argument lets DoLoad call this directly. Unlocking jobs are started before
		/// isSetuped and setup, so listeners already see the running jobs.
		/// </summary>
		private void OnProfileInited(ZEventContext eventContext = null)
		{
			_profileData = ZProfileManager.instance.profileData.chest;
			
			SetupUnlocking();
                            
			isSetuped = true;

			if (setup != null)
			{
				setup();
			}
		}

		/// <summary>
		/// Jobs are cancelled while the profile data is still set, and then the profile data is
		/// dropped.
		/// </summary>
		private void OnProfileLogout(ZEventContext eventContext)
		{
			CleanupUnlocking();

			_profileData = null;
			
			isSetuped = false;
                            
			if (cleanup != null)
			{
				cleanup();
			}
		}

		#region Generation

		public void Handle(ZProfileEventChestStarsSet message)
		{
			if (_profileData != null)
			{
				_profileData.stars = message.newValue;
			}
		}

		public void Handle(ZProfileEventChestNextTypeChanged message)
		{
			if (_profileData != null)
			{
				_profileData.nextChestType = message.chestType;
			}
		}

		/// <summary>
		/// The event is stored first, then the slot takes the chest type and becomes
		/// LockedAndLoaded.
		/// </summary>
		public void Handle(ZProfileEventChestPutToSlot message)
		{
			eventHolder.Add(message);
			
			if (_profileData != null)
			{
				var slotData = _profileData.slots[message.slotIndex];
				slotData.chestType = message.chestType;
				slotData.state = ZProfileDataChestSlot.State.LockedAndLoaded;
			}
		}

		private void RegisterGenerationHandlers()
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestStarsSet>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestNextTypeChanged>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestPutToSlot>(this);
		}
		
		private void UnRegisterGenerationHandlers()
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestStarsSet>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestNextTypeChanged>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestPutToSlot>(this);
		}

		#endregion

		#region Unlocking

		public ZChestUnlockingHolderSettings chestUnlockingHolderSettings
		{
			get
			{
				if (_chestUnlockingHolderSettings == null)
				{
					_chestUnlockingHolderSettings = ZSettingsManager.instance.GetSettings<ZChestUnlockingHolderSettings>();
				}
				
				return _chestUnlockingHolderSettings;
			}
		}
        
		/// <summary>
		/// If the chest type has no unlocking settings, the slot is still marked Unlocking but no
		/// job or tracker is started. The job gets no time-reduction argument here.
		/// </summary>
		public void Handle(ZProfileEventChestUnlockingStarted message)
		{
			if (_profileData != null)
			{
				var slotData = _profileData.slots[message.slotIndex];
				slotData.startTime = message.startTime;
				slotData.state = ZProfileDataChestSlot.State.Unlocking;

				var chestUnlockingSettings = GetChestUnlockingSettings(message.chestType);
				
				if (chestUnlockingSettings != null)
				{
					var gemsSettings = chestUnlockingSettings.gems;
					
					var job = new ZJobTimeTask(slotData.startTime, chestUnlockingSettings.duration, gemsSettings);

					StartCoroutine(CoTrackUnlocking(slotData.index, job));
				}
			}
		}
		
		/// <summary>
		/// Only appends to the slot's reduceList and leaves any running job unchanged.
		/// SetupUnlocking sums these reductions when it rebuilds the jobs.
		/// </summary>
		public void Handle(ZProfileEventChestUnlockingTimeReduced message)
		{
			if (_profileData != null)
			{
				var slotData = _profileData.slots[message.slotIndex];
				
				slotData.reduceList.Add(message);
			}
		}
		
		/// <summary>
		/// Resets the slot and completes any tracked job. The dictionary key is kept with a null
		/// value, so GetUnlockingJob returns null for it while GetUnlockingSlot still counts it.
		/// </summary>
		public void Handle(ZProfileEventChestUnlockingCompleted message)
		{
			if (_profileData != null)
			{
				var slotData = _profileData.slots[message.slotIndex];
				slotData.startTime = System.DateTime.MinValue;
				slotData.state = ZProfileDataChestSlot.State.Unlocked;
				slotData.reduceList.Clear();
				
				if (_unlockingJobs.ContainsKey(message.slotIndex))
				{
					_unlockingJobs[message.slotIndex].Complete();
					_unlockingJobs[message.slotIndex] = null;
				}
			}
		}
		
		/// <summary>
		/// Returns null without a bound profile; slotIndex is not range-checked.
		/// </summary>
		public ZProfileDataChestSlot GetSlotData(int slotIndex)
		{
			if (_profileData == null)
			{
				return null;
			}
			
			return _profileData.slots[slotIndex];
		}
		
		public ZChestUnlockingSettings GetChestUnlockingSettings(string chestType)
		{
			if (!chestUnlockingHolderSettings.chestSettingsDict.ContainsKey(chestType))
				return null;

			return chestUnlockingHolderSettings.chestSettingsDict[chestType];
		}
		
		public ZJobTimeTask GetUnlockingJob(int slotIndex)
		{
			if (!_unlockingJobs.ContainsKey(slotIndex))
				return null;

			return _unlockingJobs[slotIndex];
		}
		
		/// <summary>
		/// Gives the running job's gemsToComplete; otherwise the full configured gems when the slot
		/// holds a chest; otherwise 0. For example, a loaded slot with no job returns its chest
		/// type's gems setting.
		/// </summary>
		public int GetUnlockingPriceToComplete(int slotIndex)
		{
			var priceToComplete = 0;

			var job = GetUnlockingJob(slotIndex);

			if (job != null)
			{
				return job.gemsToComplete;
			}
			
			if (_profileData != null && !string.IsNullOrEmpty(_profileData.slots[slotIndex].chestType))
			{
				return GetChestUnlockingSettings(_profileData.slots[slotIndex].chestType).gems;
			}

			return priceToComplete;
		}
		
		/// <summary>
		/// Follows the same fallback as the price: the job's leftTime, otherwise the full
		/// configured duration for a loaded slot, otherwise zero.
		/// </summary>
		public TimeSpan GetUnlockingLeftTime(int slotIndex)
		{
			var leftTime = TimeSpan.Zero;

			var job = GetUnlockingJob(slotIndex);

			if (job != null)
			{
				return job.leftTime;
			}
			
			if (_profileData != null && !string.IsNullOrEmpty(_profileData.slots[slotIndex].chestType))
			{
				return GetChestUnlockingSettings(_profileData.slots[slotIndex].chestType).duration;
			}

			return leftTime;
		}

		public float GetUnlockingProgress(int slotIndex)
		{
			var job = GetUnlockingJob(slotIndex);

			if (job == null)
			{
				return 0f;
			}

			return job.progress;
		}

		/// <summary>
		/// Returns the first key in the dictionary's enumeration order, or -1 when no job is
		/// tracked.
		/// </summary>
		public int GetUnlockingSlot()
		{
			if (_unlockingJobs.Count <= 0)
				return -1;

			return _unlockingJobs.Keys.First();
		}
		
		private void RegisterUnlockingHandlers()
		{
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingStarted>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingTimeReduced>(this);
			ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChestUnlockingCompleted>(this);
		}
		
		private void UnRegisterUnlockingHandlers()
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingStarted>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingTimeReduced>(this);
			ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChestUnlockingCompleted>(this);
		}
		
		/// <summary>
		/// Maps a slot index to its unlocking job. CoTrackUnlocking fills it, a successful update
		/// removes the entry, and SetupUnlocking and CleanupUnlocking clear it.
		/// </summary>
		private Dictionary<int, ZJobTimeTask> _unlockingJobs = new Dictionary<int, ZJobTimeTask>();

		/// <summary>
		/// Rebuilds a job for every Unlocking slot each time a profile is set, so timers resume
		/// from the stored startTime.
		/// </summary>
		private void SetupUnlocking()
		{
			_unlockingJobs.Clear();
			
			foreach (var slot in _profileData.slots)
			{
				if (slot.state == ZProfileDataChestSlot.State.Unlocking)
				{
					var unlockingSettings = GetChestUnlockingSettings(slot.chestType);

					if (unlockingSettings != null)
					{
						// Sums the ticks of all recorded reductions; for example, reductions of 10
						// and 5 minutes give a timeReduced of 15 minutes.
						var timeReduced = TimeSpan.FromTicks(slot.reduceList.Sum(x => x.value.Ticks));
						var job = new ZJobTimeTask(slot.startTime, unlockingSettings.duration, unlockingSettings.gems, timeReduced);

						StartCoroutine(CoTrackUnlocking(slot.index, job));
					}
				}
			}
		}
		
		/// <summary>
		/// Trackers are stopped first, so no coroutine resumes and schedules an update for a job
		/// cancelled below.
		/// </summary>
		private void CleanupUnlocking()
		{
			// stop all coroutines since they are trackers for unlocking
			StopAllCoroutines();
			
			foreach (var pair in _unlockingJobs)
			{
				if (pair.Value != null)
				{
					pair.Value.Cancel();
				}
			}
			
			_unlockingJobs.Clear();
		}

		/// <summary>
		/// Stores the job before waiting, so the queries see it while the timer runs.
		/// </summary>
		private IEnumerator CoTrackUnlocking(int slotIndex, ZJobTimeTask unlockingJob)
		{
			_unlockingJobs[slotIndex] = unlockingJob;
			
			yield return this.ScheduleAndWaitJob(unlockingJob);

			// After an unsuccessful run the entry stays until the next SetupUnlocking or
			// CleanupUnlocking.
			if (unlockingJob.ans.isSuccessful)
			{
				var job = new ZJobChestUnlockingUpdate(slotIndex);
				yield return this.ScheduleAndWaitJob(job);
			
				_unlockingJobs.Remove(slotIndex);
			}
		}

		#endregion
	}
}
