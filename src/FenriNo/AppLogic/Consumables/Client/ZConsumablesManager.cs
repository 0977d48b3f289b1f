/*
 * Keeps the client-side counts of chips, gems, gold, keys and power-ups, taken from the profile
 * data on profile_set and reset on logout. Chips, power-ups and the key limit are replaced with
 * absolute values by bus event handlers. Gems, gold and current keys change by deltas through the
 * public ApplyEvent overloads. While current keys are below the maximum, a coroutine polls the
 * time since the last key use. When a full restore period has passed, it publishes a key update
 * command; otherwise it refreshes the time left until the next key. The event holder is created
 * here and exposed for other code to read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using UnityEngine;

namespace FenriNo.AppLogic.Consumables.Client
{
	public class ZConsumablesManager : ZNewGlob<ZConsumablesManager>,
		ZIEventHandler<ZProfileEventChipsChanged>,
		ZIEventHandler<ZProfileEventChipsChangeFailed>,
		ZIEventHandler<ZProfileEventKeysMaxLimitChanged>,
		ZIEventHandler<ZProfileEventPowerUpChanged>,
		ZIEventHandler<ZProfileEventPowerUpChangeFailed>
	{
		#region chips

		/// <summary>
		/// Keyed by target object type; the dictionary is rebuilt from the profile on each
		/// profile_set.
		/// </summary>
		private Dictionary<string, int> _chips;

		private ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> _eventDispatcher;
		private ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> _commandDispatcher;
		private ZIEventHolder<ZProfileEvent> _eventHolder;

		/// <summary>
		/// A type missing from the profile reads as 0 instead of throwing.
		/// </summary>
		public int GetChipsCount(string targetObjectType)
		{
			if (!_chips.ContainsKey(targetObjectType))
			{
				return 0;
			}

			return _chips[targetObjectType];
		}

		/// <summary>
		/// Takes the absolute new value and writes it over the old one, so an update adds the key
		/// if it is absent.
		/// </summary>
		public void Handle(ZProfileEventChipsChanged message)
		{
			_chips[message.targetObjectType] = message.newValue;
		}

		public void Handle(ZProfileEventChipsChangeFailed message)
		{
		}

		private void SetupChips(ZProfileData profileData)
		{
			_chips = new Dictionary<string, int>(profileData.consumables.chips);
		}

		private void CleanupChips()
		{
			_chips.Clear();
		}

		private void RegisterChipsHandlers()
		{
			if (_eventDispatcher != null)
			{
				_eventDispatcher.RegisterHandler<ZProfileEventChipsChanged>(this);
				_eventDispatcher.RegisterHandler<ZProfileEventChipsChangeFailed>(this);
			}
		}

		private void UnRegisterChipsHandlers()
		{
			if (_eventDispatcher != null)
			{
				_eventDispatcher.UnRegisterHandler<ZProfileEventChipsChanged>(this);
				_eventDispatcher.UnRegisterHandler<ZProfileEventChipsChangeFailed>(this);
			}
		}

		#endregion

		/// <summary>
		/// Lets other code store and read profile events that this manager creates and clears.
		/// </summary>
		public ZIEventHolder<ZProfileEvent> eventHolder { get { return _eventHolder; } }

		protected override void DoLoad()
		{
			_eventDispatcher = ZEventBus.GetBus("appLogic");
			_commandDispatcher = ZCommandBus.GetBus("appLogic");
			_eventHolder = new ZMemoryEventStorage<ZProfileEvent>();
			_eventHolder.Clear();

			this.SubscribeEvent("profile_set", OnProfileSet);
			this.SubscribeEvent("logout", OnProfileLogout);

			// Catches up when the profile was set before this manager loaded, since that
			// profile_set event has already fired.
			if (ZProfileManager.instance.isInited)
			{
				OnProfileSet(null);
			}
		}

		protected override void DoUnload()
		{
			_eventHolder.Clear();

			this.TryUnsubscribeEvent("profile_set", OnProfileSet);
			this.TryUnsubscribeEvent("logout", OnProfileLogout);
		}

		private void OnProfileSet(ZEventContext eventContext)
		{
			ZProfileData profileData = ZProfileManager.instance.profileData;
			SetupChips(profileData);
			SetupGems(profileData);
			SetupGold(profileData);
			SetupKeys(profileData);
			SetupPowerUps(profileData);
			RegisterChipsHandlers();
			RegisterKeysHandlers();
			RegisterPowerUpHandlers();
		}

		private void OnProfileLogout(ZEventContext eventContext)
		{
			// The next profile_set reads values that already hold the changes kept for a claim.
			_eventHolder.Clear();
			CleanupChips();
			CleanupGems();
			CleanupGold();
			CleanupKeys();
			CleanupPowerUps();
			UnRegisterChipsHandlers();
			UnRegisterKeysHandlers();
			UnRegisterPowerUpHandlers();
		}

		#region gems

		public int gemsValue { get; private set; }

		/// <summary>
		/// Adds a signed delta; a delta of -5 on 20 gems leaves 15.
		/// </summary>
		public void ApplyEvent(ZProfileEventGemsChanged message)
		{
			gemsValue += message.delta;
		}

		private void SetupGems(ZProfileData profileData)
		{
			gemsValue = profileData.consumables.gems;
		}

		private void CleanupGems()
		{
			gemsValue = 0;
		}

		#endregion

		#region gold

		public int goldValue { get; private set; }

		public void ApplyEvent(ZProfileEventGoldChanged message)
		{
			goldValue += message.delta;
		}

		private void SetupGold(ZProfileData profileData)
		{
			goldValue = profileData.consumables.gold;
		}

		private void CleanupGold()
		{
			goldValue = 0;
		}

		#endregion

		#region keys

		private TimeSpan _restoreTime;
		private ZProfileCmdKeysUpdate _cmdKeysUpdate;
		private DateTime _keyUsedLastTime;
		/// <summary>
		/// Set while the polling coroutine should run; StartSync checks it so that repeated updates
		/// do not start a second loop.
		/// </summary>
		private bool _syncEnabled;
		private bool _isKeysRestoring;
		private int _maxKeys;
		private int _currentKeys;

		public int maxKeys
		{
			get { return _maxKeys; }
		}

		public int currentKeys
		{
			get { return _currentKeys; }
		}

		public bool isKeysRestoring
		{
			get { return _isKeysRestoring; }
		}

		public TimeSpan restoreKeyLeftTime { get; private set; }

		/// <summary>
		/// The event also carries the new last-use time that the restore countdown is measured
		/// from.
		/// </summary>
		public void ApplyEvent(ZProfileEventKeysChanged message)
		{
			_currentKeys += message.delta;
			_keyUsedLastTime = message.keyUsedLastTime;
			OnValuesUpdate();
		}

		public void Handle(ZProfileEventKeysMaxLimitChanged message)
		{
			_maxKeys = message.newValue;
			OnValuesUpdate();
		}

		private void SetupKeys(ZProfileData profileData)
		{
			_maxKeys = profileData.consumables.keys.maxValue;
			_currentKeys = profileData.consumables.keys.value;
			_keyUsedLastTime = profileData.consumables.keys.keyUsedLastTime;

			// Restore period from the general consumables settings; UpdateKeys measures the time
			// since the last key use against it.
			_restoreTime = ZSettingsManager.instance.GetSettings<ZConsumablesGeneralSettings>().keyRestoreDuration;
			OnValuesUpdate();
		}

		private void CleanupKeys()
		{
			EndSync();
			// Stops every coroutine on this component, so the polling loop ends at once and does
			// not wait for its next check.
			StopAllCoroutines();
		}

		private void RegisterKeysHandlers()
		{
			if (_eventDispatcher != null)
			{
				_eventDispatcher.RegisterHandler<ZProfileEventKeysMaxLimitChanged>(this);
			}
		}

		private void UnRegisterKeysHandlers()
		{
			if (_eventDispatcher != null)
			{
				_eventDispatcher.UnRegisterHandler<ZProfileEventKeysMaxLimitChanged>(this);
			}
		}

		/// <summary>
		/// For example, with a maximum of 5 keys, 3 keys start the sync and 5 or more end it.
		/// </summary>
		private void OnValuesUpdate()
		{
			if (_currentKeys >= _maxKeys)
			{
				EndSync();
				return;
			}

			if (_currentKeys < _maxKeys)
			{
				StartSync();
			}
		}

		private void StartSync()
		{
			if (!_syncEnabled)
			{
				_syncEnabled = true;
				_isKeysRestoring = true;
				StartCoroutine(CoSync());
			}
		}

		private void EndSync()
		{
			if (_syncEnabled)
			{
				_syncEnabled = false;
				_isKeysRestoring = false;
			}
		}

		private IEnumerator CoSync()
		{
			UpdateKeys();

			while (_syncEnabled)
			{
				// Polls four times a second. After EndSync the pending wait still finishes and
				// runs UpdateKeys once more before the loop test fails.
				yield return new WaitForSeconds(0.25f);
				UpdateKeys();
			}
		}

		private void UpdateKeys()
		{
			// Worked case: with a 30 minute restore period and 12 minutes since the last key use,
			// the ratio is 0.4, so restoreKeyLeftTime becomes 18 minutes.
			TimeSpan dt = ZTimeManager.instance.nowUtc - _keyUsedLastTime;

			// Once a full period has passed, the command is published on every poll while the
			// ratio stays at or above 1.
			if (dt.Ticks / (float)_restoreTime.Ticks >= 1f)
			{
				if (_commandDispatcher != null)
				{
					_cmdKeysUpdate = new ZProfileCmdKeysUpdate();
					_commandDispatcher.Publish(_cmdKeysUpdate);
				}
			}
			else
			{
				restoreKeyLeftTime = _restoreTime - dt;
			}
		}

		#endregion

		#region power_ups

		private Dictionary<ZGpPowerUpType, int> _powerUps;

		public int GetPowerUpCount(ZGpPowerUpType powerUpType)
		{
			if (!_powerUps.ContainsKey(powerUpType))
			{
				return 0;
			}

			return _powerUps[powerUpType];
		}

		public void Handle(ZProfileEventPowerUpChanged message)
		{
			// Absolute value, as with chips, so a power-up missing from the profile gets added
			// here.
			_powerUps[message.powerUpType] = message.newValue;
		}

		public void Handle(ZProfileEventPowerUpChangeFailed message)
		{
		}

		private void SetupPowerUps(ZProfileData profileData)
		{
			_powerUps = new Dictionary<ZGpPowerUpType, int>(profileData.consumables.powerUps);
		}

		private void CleanupPowerUps()
		{
			_powerUps.Clear();
		}

		private void RegisterPowerUpHandlers()
		{
			if (_eventDispatcher != null)
			{
				_eventDispatcher.RegisterHandler<ZProfileEventPowerUpChanged>(this);
				_eventDispatcher.RegisterHandler<ZProfileEventPowerUpChangeFailed>(this);
			}
		}

		private void UnRegisterPowerUpHandlers()
		{
			if (_eventDispatcher != null)
			{
				_eventDispatcher.UnRegisterHandler<ZProfileEventPowerUpChanged>(this);
				_eventDispatcher.UnRegisterHandler<ZProfileEventPowerUpChangeFailed>(this);
			}
		}

		#endregion
	}
}
