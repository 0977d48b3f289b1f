using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Time.Client;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using TimeSpan = System.TimeSpan;

namespace FenriNo.AppLogic.Defence.Client
{
	/// <summary>
	/// Mirrors the profile's defence data from the app-logic events (sealed maps, the unsealed map
	/// slots, the unsealing slot, the attacks on the dungeon) and keeps the events the screens show
	/// later in its event holder. While a map is unsealing it runs the unsealing timer, and when
	/// the timer ends it asks the profile for the update that completes the unsealing.
	/// </summary>
	public class ZDefenceManager : ZNewGlob<ZDefenceManager>,
		ZIEventHandler<ZProfileEventDefenceMapsSealedUpdated>,
		ZIEventHandler<ZProfileEventDefenceMapUnsealedSet>,
		ZIEventHandler<ZProfileEventDefenceMapUnsealedUnset>,
		ZIEventHandler<ZProfileEventDefenceMapUnsealedSlotsUpdated>,
		ZIEventHandler<ZProfileEventDefenceMapUnsealedSlotUnlocked>,
		ZIEventHandler<ZProfileEventDefenceMapUnsealingSlotUpdated>,
		ZIEventHandler<ZProfileEventDefenceSpecialDialogShowed>,
		ZIEventHandler<ZProfileEventDefenceActiveMapChanged>,
		ZIEventHandler<ZProfileEventDefenceDungeonWasAttacked>,
		ZIEventHandler<ZProfileEventDefenceDungeonAttackRevenged>,
		ZIEventHandler<ZProfileEventDefenceDungeonAttackScheduled>,
		ZIEventHandler<ZProfileEventDefenceUnsealingStarted>,
		ZIEventHandler<ZProfileEventDefenceUnsealingCancelled>,
		ZIEventHandler<ZProfileEventDefenceUnsealingTimeReduced>,
		ZIEventHandler<ZProfileEventDefenceUnsealingCompleted>
	{
		/// <summary>
		/// The server keeps this many attacks; the oldest goes first.
		/// </summary>
		private const int _maxResultsCount = 15;

		private ZIEventHolder<ZIEvent> _eventHolder;
		private ZProfileDataDefence _profileData;
		private ZDefenceGeneralSettings _generalSettings;
		private ZDefenceMapRarityTableSettings _rarityTableSettings;
		private Coroutine _unsealingCoroutine;

		public event System.Action setup;
		public event System.Action cleanup;

		#region Properties

		public bool isSetuped { get; private set; }

		public ZIEventHolder<ZIEvent> eventHolder
		{
			get { return _eventHolder; }
		}

		public ZProfileDataDefence profileData
		{
			get { return _profileData; }
		}

		public ZDefenceGeneralSettings generalSettings
		{
			get
			{
				if (_generalSettings == null)
				{
					_generalSettings = ZSettingsManager.instance.GetSettings<ZDefenceGeneralSettings>();
				}

				return _generalSettings;
			}
		}

		public ZDefenceMapRarityTableSettings rarityTableSettings
		{
			get
			{
				if (_rarityTableSettings == null)
				{
					_rarityTableSettings = ZSettingsManager.instance.GetSettings<ZDefenceMapRarityTableSettings>();
				}

				return _rarityTableSettings;
			}
		}

		/// <summary>
		/// The maps of the two defence slots (indices 0 and 1), which guard the dungeon's rooms.
		/// </summary>
		public ZDefenceMapUnsealedSettings firstDefenceMap
		{
			get { return GetSlotMap(0); }
		}

		public ZDefenceMapUnsealedSettings secondDefenceMap
		{
			get { return GetSlotMap(1); }
		}

		/// <summary>
		/// The timer of the map being unsealed; null while none is.
		/// </summary>
		public ZJobTimeTask unsealingJob { get; private set; }

		public TimeSpan leftTime
		{
			get { return unsealingJob != null ? unsealingJob.leftTime : TimeSpan.Zero; }
		}

		public float unsealingProgress
		{
			get { return unsealingJob != null ? unsealingJob.progress : 0f; }
		}

		/// <summary>
		/// Gems to finish the unsealing at once; it shrinks with the time left.
		/// </summary>
		public int priceToCompleteUnsealing
		{
			get { return unsealingJob != null ? unsealingJob.gemsToComplete : 0; }
		}

		#endregion

		#region Public Methods

		public ZDefenceMapRaritySettings GetRaritySettings(int rarity)
		{
			return rarityTableSettings.rarities.Find(x => x.value == rarity);
		}

		/// <summary>
		/// The attacks on the dungeon as the profile keeps them, the oldest first.
		/// </summary>
		public List<ZProfileDataDefenceDungeonResult> GetDefenceResults()
		{
			return _profileData != null ? _profileData.results : new List<ZProfileDataDefenceDungeonResult>();
		}

		/// <summary>
		/// Whether a sealed map waits while nothing is being unsealed.
		/// </summary>
		public bool HasMapToUnseal()
		{
			if (_profileData == null || _profileData.unsealing.isExecuting)
			{
				return false;
			}

			return _profileData.unsealing.unsealingMap != null || _profileData.sealedMaps.Count > 0;
		}

		#endregion

		#region Life cycle

		protected override void DoLoad()
		{
			// Stored events are kept under this class's full name.
			_eventHolder = new ZFileEventStorage<ZIEvent>(typeof(ZDefenceManager).FullName);

			RegisterHandlers();

			this.SubscribeEvent("profile_set", OnProfileInited);
			this.SubscribeEvent("logout", OnProfileLogout);

			// A profile set before this manager loaded has already sent "profile_set".
			if (ZProfileManager.instance.isInited)
			{
				OnProfileInited();
			}
		}

		protected override void DoUnload()
		{
			eventHolder.Dispose();

			UnRegisterHandlers();

			this.TryUnsubscribeEvent("profile_set", OnProfileInited);
			this.TryUnsubscribeEvent("logout", OnProfileLogout);
		}

		private void OnProfileInited(ZEventContext eventContext = null)
		{
			_profileData = ZProfileManager.instance.profileData.defence;

			StartUnsealingTimer();

			isSetuped = true;

			if (setup != null)
			{
				setup();
			}
		}

		private void OnProfileLogout(ZEventContext eventContext)
		{
			StopUnsealingTimer();

			_profileData = null;

			isSetuped = false;

			if (cleanup != null)
			{
				cleanup();
			}
		}

		#endregion

		#region Maps

		public void Handle(ZProfileEventDefenceMapsSealedUpdated message)
		{
			if (_profileData != null)
			{
				_profileData.sealedMaps.Clear();
				_profileData.sealedMaps.AddRange(message.maps);
			}
		}

		public void Handle(ZProfileEventDefenceMapUnsealedSet message)
		{
			var slot = GetSlot(message.slotIndex);
			if (slot != null)
			{
				slot.map = message.currentMap;
			}
		}

		public void Handle(ZProfileEventDefenceMapUnsealedUnset message)
		{
			var slot = GetSlot(message.slotIndex);
			if (slot != null)
			{
				slot.map = null;
			}
		}

		public void Handle(ZProfileEventDefenceMapUnsealedSlotsUpdated message)
		{
			if (_profileData != null)
			{
				_profileData.inventory.Clear();
				_profileData.inventory.AddRange(message.slots);
			}
		}

		public void Handle(ZProfileEventDefenceMapUnsealedSlotUnlocked message)
		{
			var slot = GetSlot(message.slotIndex);
			if (slot != null)
			{
				slot.locked = false;
			}
		}

		public void Handle(ZProfileEventDefenceSpecialDialogShowed message)
		{
			if (_profileData != null)
			{
				_profileData.isSpecialDialogShowed = true;
			}
		}

		#endregion

		#region Attacks

		/// <summary>
		/// One defence map took part in an attack: it lost durability, and a worn-out map gave way
		/// to the base map.
		/// </summary>
		public void Handle(ZProfileEventDefenceActiveMapChanged message)
		{
			eventHolder.Add(message);

			var slot = GetSlot(message.indexMap);
			if (slot == null)
			{
				return;
			}

			foreach (var item in message.events)
			{
				var durabilityChanged = item as ZProfileEventDefenceMapDurabilityChanged;
				if (durabilityChanged != null && slot.map != null)
				{
					slot.map.currentDurability = durabilityChanged.to;
				}

				if (item is ZProfileEventDefenceMapDestroyed)
				{
					slot.map = generalSettings.CreateBaseMap();
				}
			}
		}

		public void Handle(ZProfileEventDefenceDungeonWasAttacked message)
		{
			eventHolder.Add(message);

			if (_profileData != null && message.result != null)
			{
				if (_profileData.results.Count >= _maxResultsCount)
				{
					_profileData.results.RemoveAt(0);
				}

				_profileData.results.Add(message.result);
				_profileData.attacksIndex = message.result.index + 1;
			}
		}

		public void Handle(ZProfileEventDefenceDungeonAttackRevenged message)
		{
			if (_profileData != null && message.result != null)
			{
				var result = _profileData.results.Find(x => x.index == message.result.index);
				if (result != null)
				{
					result.isRevenged = true;
				}
			}
		}

		/// <summary>
		/// Kept for the local notifications, which take it from the holder. It carries every attack
		/// time still scheduled, so it replaces the one held before.
		/// </summary>
		public void Handle(ZProfileEventDefenceDungeonAttackScheduled message)
		{
			eventHolder.RemoveAll<ZProfileEventDefenceDungeonAttackScheduled>();
			eventHolder.Add(message);
		}

		#endregion

		#region Unsealing

		public void Handle(ZProfileEventDefenceUnsealingStarted message)
		{
			if (_profileData != null)
			{
				_profileData.unsealing.isExecuting = true;
				_profileData.unsealing.startTime = message.startTime;
				_profileData.unsealing.unsealingMap = message.map;
				_profileData.unsealing.reduceList.Clear();

				StartUnsealingTimer();
			}
		}

		public void Handle(ZProfileEventDefenceUnsealingCancelled message)
		{
			StopUnsealingTimer();

			if (_profileData != null)
			{
				_profileData.unsealing.isExecuting = false;
				_profileData.unsealing.startTime = System.DateTime.MinValue;
				_profileData.unsealing.reduceList.Clear();
			}
		}

		/// <summary>
		/// Recorded in the profile; the timer itself is shortened by the job that asked for the
		/// reduction.
		/// </summary>
		public void Handle(ZProfileEventDefenceUnsealingTimeReduced message)
		{
			if (_profileData != null)
			{
				_profileData.unsealing.reduceList.Add(message);
			}
		}

		/// <summary>
		/// Kept until the defence screen or the lobby has shown the unsealed map.
		/// </summary>
		public void Handle(ZProfileEventDefenceUnsealingCompleted message)
		{
			eventHolder.Add(message);

			StopUnsealingTimer();

			if (_profileData != null)
			{
				_profileData.unsealing.isExecuting = false;
				_profileData.unsealing.startTime = System.DateTime.MinValue;
				_profileData.unsealing.unsealingMap = null;
				_profileData.unsealing.unsealedMap = message.mapUnsealed;
				_profileData.unsealing.reduceList.Clear();
			}
		}

		public void Handle(ZProfileEventDefenceMapUnsealingSlotUpdated message)
		{
			if (_profileData != null && message.unsealingData != null)
			{
				_profileData.unsealing = message.unsealingData;
			}
		}

		/// <summary>
		/// Starts the timer of the unsealing the profile holds, with the reductions already made.
		/// </summary>
		private void StartUnsealingTimer()
		{
			StopUnsealingTimer();

			var unsealing = _profileData.unsealing;
			if (!unsealing.isExecuting || unsealing.unsealingMap == null)
			{
				return;
			}

			var raritySettings = GetRaritySettings(unsealing.unsealingMap.rarity);
			if (raritySettings == null)
			{
				return;
			}

			var timeReduced = TimeSpan.FromTicks(unsealing.reduceList.Sum(x => x.value.Ticks));
			unsealingJob = new ZJobTimeTask(unsealing.startTime, raritySettings.unsealingDuration,
				raritySettings.priceToCompleteUnsealing, timeReduced);
			_unsealingCoroutine = StartCoroutine(CoTrackUnsealing(unsealingJob));
		}

		private void StopUnsealingTimer()
		{
			if (_unsealingCoroutine != null)
			{
				StopCoroutine(_unsealingCoroutine);
				_unsealingCoroutine = null;
			}

			if (unsealingJob != null && unsealingJob.isExecuting)
			{
				unsealingJob.Cancel();
			}

			unsealingJob = null;
		}

		/// <summary>
		/// When the timer runs out the profile is asked to update the unsealing, which completes
		/// it; a cancelled timer asks nothing.
		/// </summary>
		private IEnumerator CoTrackUnsealing(ZJobTimeTask job)
		{
			yield return this.ScheduleAndWaitJob(job);

			if (job.ans != null && job.ans.isSuccessful)
			{
				var updateJob = new ZJobDefenceUnsealingUpdate();
				yield return this.ScheduleAndWaitJob(updateJob);
			}
		}

		#endregion

		#region Helpers

		private ZProfileDataDefenceMapUnsealedSlot GetSlot(int index)
		{
			return _profileData != null ? _profileData.inventory.Find(x => x.index == index) : null;
		}

		private ZDefenceMapUnsealedSettings GetSlotMap(int index)
		{
			var slot = GetSlot(index);
			return slot != null ? slot.map : null;
		}

		private void RegisterHandlers()
		{
			var bus = ZEventBus.GetBus("appLogic");
			bus.RegisterHandler<ZProfileEventDefenceMapsSealedUpdated>(this);
			bus.RegisterHandler<ZProfileEventDefenceMapUnsealedSet>(this);
			bus.RegisterHandler<ZProfileEventDefenceMapUnsealedUnset>(this);
			bus.RegisterHandler<ZProfileEventDefenceMapUnsealedSlotsUpdated>(this);
			bus.RegisterHandler<ZProfileEventDefenceMapUnsealedSlotUnlocked>(this);
			bus.RegisterHandler<ZProfileEventDefenceMapUnsealingSlotUpdated>(this);
			bus.RegisterHandler<ZProfileEventDefenceSpecialDialogShowed>(this);
			bus.RegisterHandler<ZProfileEventDefenceActiveMapChanged>(this);
			bus.RegisterHandler<ZProfileEventDefenceDungeonWasAttacked>(this);
			bus.RegisterHandler<ZProfileEventDefenceDungeonAttackRevenged>(this);
			bus.RegisterHandler<ZProfileEventDefenceDungeonAttackScheduled>(this);
			bus.RegisterHandler<ZProfileEventDefenceUnsealingStarted>(this);
			bus.RegisterHandler<ZProfileEventDefenceUnsealingCancelled>(this);
			bus.RegisterHandler<ZProfileEventDefenceUnsealingTimeReduced>(this);
			bus.RegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);
		}

		private void UnRegisterHandlers()
		{
			var bus = ZEventBus.GetBus("appLogic");
			bus.UnRegisterHandler<ZProfileEventDefenceMapsSealedUpdated>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceMapUnsealedSet>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceMapUnsealedUnset>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceMapUnsealedSlotsUpdated>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceMapUnsealedSlotUnlocked>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceMapUnsealingSlotUpdated>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceSpecialDialogShowed>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceActiveMapChanged>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceDungeonWasAttacked>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceDungeonAttackRevenged>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceDungeonAttackScheduled>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceUnsealingStarted>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceUnsealingCancelled>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceUnsealingTimeReduced>(this);
			bus.UnRegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);
		}

		#endregion
	}
}
