/*
 * Sends analytics events for the Raide, Revenge and Retrive gameplay modes. When a game starts, it
 * resets the per-game state and records the mode, and it sends a "started" event that lists each
 * room. The gameplay bus handlers then count spins and power-ups and keep the last spin and finish
 * messages. When a reward claim arrives after a finish, it sends a "finished" event built from
 * that state. DoBegin registers every handler and subscription, and DoEnd removes them.
 * OnGameStarted must run first, because the mode it sets gates every handler.
 */
#region Usings

using System.Collections.Generic;
using UnityEngine;

using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Gameplay.Common.Settings.Ext;
using FenriNo.Skeleton.Events;

using ZEventBus = FenriNo.Common.Messaging.ZEventBus;

using ZGpEventGameFinished = FenriNo.Gameplay.Common.Events.ZGpEventGameFinished;
using ZGpEventGpPowerUpUsed = FenriNo.Gameplay.Common.Events.Bonus.ZGpEventGpPowerUpUsed;
using ZGpEventSpinDone = FenriNo.Gameplay.Common.Events.ZGpEventSpinDone;

using ZGameplayModeSettings = FenriNo.Settings.Gameplay.ZGameplayModeSettings;
using ZGameplayModeType = FenriNo.Settings.Gameplay.ZGameplayModeType;

using JalriNor;
using JalriNor.Global;

#endregion

namespace FenriNo.AppLogic.Pvp.Client.Analytics
{
	public class ZAnalyticsTrackerPvp : ZAnalyticsTrackerT<ZAnalyticsEventPvp>,
		ZIEventHandler<ZGpEventGpPowerUpUsed>,
		ZIEventHandler<ZGpEventGameFinished>,
		ZIEventHandler<ZGpEventSpinDone>
	{
		/// <summary>
		/// Per-game use count for each power-up type. OnGameStarted resets it, and each count
		/// becomes one "&lt;type&gt;_amount_used" parameter.
		/// </summary>
		private Dictionary<ZGpPowerUpType, int> _usedPowerUps;
		/// <summary>
		/// Starts each game at -1, so the first spin brings it to 0 and only later spins count as
		/// respins.
		/// </summary>
		private int _respinsCount;
		/// <summary>
		/// The most recent spin; its isSuccessful flag becomes the "successful" parameter.
		/// </summary>
		private ZGpEventSpinDone _spinMessage;
		private ZGpEventGameFinished _finishedMessage;
		private ZGameplayModeType _gameplayModeType;

		protected override void DoBegin()
		{
			_usedPowerUps = new Dictionary<ZGpPowerUpType, int>();

			ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGpPowerUpUsed>(this);
			ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGameFinished>(this);
			ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventSpinDone>(this);

      this.SubscribeEvent("game_started", OnGameStarted);
      this.SubscribeEvent("geme_result_reward_claim", OnGameResultRewardClaim);
    }

    protected override void DoEnd()
    {
      ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGpPowerUpUsed>(this);
			ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGameFinished>(this);
			ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventSpinDone>(this);

			this.TryUnsubscribeEvent("game_started", OnGameStarted);
	    this.TryUnsubscribeEvent("geme_result_reward_claim", OnGameResultRewardClaim);
    }

    public void Handle(ZGpEventGameFinished message)
    {
			// Messages from other modes are ignored, so modes that are not tracked cannot change
			// the stored state.
			if (_gameplayModeType == ZGameplayModeType.Raide ||
				_gameplayModeType == ZGameplayModeType.Revenge ||
				_gameplayModeType == ZGameplayModeType.Retrive)
			{
				_finishedMessage = message;
			}
		}

		public void Handle(ZGpEventGpPowerUpUsed message)
		{
			if (_gameplayModeType == ZGameplayModeType.Raide ||
				_gameplayModeType == ZGameplayModeType.Revenge ||
				_gameplayModeType == ZGameplayModeType.Retrive)
			{
				// Increments the existing entry, which OnGameStarted set to zero.
				_usedPowerUps[message.powerUpType]++;
			}
		}
		
		public void Handle(ZGpEventSpinDone message)
		{
			if (_gameplayModeType == ZGameplayModeType.Raide ||
				_gameplayModeType == ZGameplayModeType.Revenge ||
				_gameplayModeType == ZGameplayModeType.Retrive)
			{
				_respinsCount++;
				// Overwritten on every spin, so only the last spin decides the reported success.
				_spinMessage = message;
			}
		}

		private void OnGameStarted(JalriNor.Global.ZEventContext context)
		{
			_finishedMessage = null;
			_spinMessage = null;
			_usedPowerUps[ZGpPowerUpType.Hammer] = 0;
			_usedPowerUps[ZGpPowerUpType.Blizzard] = 0;
			// Example: three spins in a game leave this at 2, which is reported as respin_times.
			_respinsCount = -1;

			ZGameplayModeSettings settings = context.GetValue<ZGameplayModeSettings>("gameplay_mode_settings");
			_gameplayModeType = settings.type;

			string rooms = string.Empty;

			// Uses the same index into rooms and roomsExplorationSettings, so the exploration list
			// must have at least as many entries as the room list. Example: rooms 5 and 7 with
			// skins 0 and 3 give "5 - garden, 7 - lab, ", with a trailing separator.
			for (int i = 0; i < settings.dungeonSettings.rooms.Count; i++)
			{
				rooms += $"{settings.dungeonSettings.rooms[i].roomId.value} - {GetSkinName(settings.dungeonSettings.roomsExplorationSettings[i].skin)}, ";
			}

			Dictionary<string, object> eventDictionary = new Dictionary<string, object>
			{
				["rooms"] = rooms
			};

			switch (_gameplayModeType)
			{
				case ZGameplayModeType.Raide:
					TrackEvent("pvp_level_started", eventDictionary);
					break;
				case ZGameplayModeType.Revenge:
					TrackEvent("revenge_level_started", eventDictionary);
					break;
				case ZGameplayModeType.Retrive:
					TrackEvent("retrieve_level_started", eventDictionary);
					break;
			}
		}

		private void OnGameResultRewardClaim(ZEventContext eventContext)
		{
			// Nothing is sent unless a finish message arrived during a tracked game since the last
			// start.
			if (_finishedMessage != null)
			{
				if (_gameplayModeType == ZGameplayModeType.Raide ||
					_gameplayModeType == ZGameplayModeType.Revenge ||
					_gameplayModeType == ZGameplayModeType.Retrive)
				{
					Dictionary<string, object> eventParameters = new Dictionary<string, object>
					{
						["successful"] = _spinMessage != null && _spinMessage.isSuccessful,
						["gold"] = _finishedMessage.GetGold(),
						["stone"] = _finishedMessage.GetOrbValue(),
						["respin_times"] = _respinsCount
					};

					foreach (KeyValuePair<ZGpPowerUpType, int> pair in _usedPowerUps)
					{
						// The key is the lowercased enum name; for example, Hammer becomes
						// "hammer_amount_used".
						eventParameters.Add($"{pair.Key.ToString().ToLower()}_amount_used", pair.Value);
					}

					// Picks the event name from the mode stored in the finish message rather than
					// the mode recorded at start. Any other type sends nothing.
					switch (_finishedMessage.gameplayModeSettings.type)
					{
						case ZGameplayModeType.Raide:
							TrackEvent("pvp_level_finished", eventParameters);
							break;
						case ZGameplayModeType.Revenge:
							TrackEvent("revenge_level_finished", eventParameters);
							break;
						case ZGameplayModeType.Retrive:
							TrackEvent("retrieve_level_finished", eventParameters);
							break;
					}
				}
			}
		}

		private static string GetSkinName(int skin)
		{
			string skinName = "Unknown";

			// Maps skin indices 0 to 3 to names; any other value stays "Unknown".
			switch (skin)
			{
				case 0:
					skinName = "garden";
					break;
				
				case 1:
					skinName = "castle";
					break;
				
				case 2:
					skinName = "jail";
					break;
				
				case 3:
					skinName = "lab";
					break;
			}

			return skinName;
		}
	}
}
