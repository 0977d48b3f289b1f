/*
 * Tracks PvE level starts and finishes for analytics. Between DoBegin and DoEnd it listens on the
 * "gameplay" bus for power-up use and game-finished events, and subscribes to the game-started and
 * reward-claim notifications. A game start resets per-game state, records the mode and, for PvE,
 * sends "pve_level_started". During a PvE game, power-up uses are counted and the finish message
 * is kept. The reward claim then sends "pve_level_finished" with the success flag, the level index
 * and the per-power-up counts.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Bonus;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;

namespace FenriNo.AppLogic.Pve.Client.Analytics
{
    public class ZAnalyticsTrackerPve : ZAnalyticsTrackerT<ZAnalyticsEventPve>,
        ZIEventHandler<ZGpEventGpPowerUpUsed>, ZIMessageHandler<ZGpEventGpPowerUpUsed>,
        ZIEventHandler<ZGpEventGameFinished>, ZIMessageHandler<ZGpEventGameFinished>
    {
        private Dictionary<ZGpPowerUpType, int> _usedPowerUps;
        private ZGpEventGameFinished _finishedMessage;

        private ZGameplayModeType _gameplayModeType;

        protected override void DoBegin()
        {
            _usedPowerUps = new Dictionary<ZGpPowerUpType, int>();
            
            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGpPowerUpUsed>(this);
            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGameFinished>(this);
            
            this.SubscribeEvent("game_started", OnGameStarted);
            this.SubscribeEvent("geme_result_reward_claim", OnGameResultRewardClaim);
        }

        protected override void DoEnd()
        {
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGpPowerUpUsed>(this);
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGameFinished>(this);

            this.TryUnsubscribeEvent("game_started", OnGameStarted);
            this.TryUnsubscribeEvent("geme_result_reward_claim", OnGameResultRewardClaim);
        }

        public void Handle(ZGpEventGameFinished message)
        {
            // Finish and power-up events are ignored outside PvE, using the mode captured at the
            // last game start.
            if (_gameplayModeType == ZGameplayModeType.PVE)
            {
                _finishedMessage = message;
            }
        }

        public void Handle(ZGpEventGpPowerUpUsed message)
        {
            if (_gameplayModeType == ZGameplayModeType.PVE)
            {
                // The ++ reads the existing count, so it relies on OnGameStarted having seeded the
                // key, and only Hammer and Blizzard are seeded there.
                _usedPowerUps[message.powerUpType]++;
            }
        }

        private void OnGameStarted(ZEventContext context)
        {
            // Clearing the finish message keeps a reward claim from reporting a previous game.
            _finishedMessage = null;

            _usedPowerUps[ZGpPowerUpType.Hammer] = 0;
            _usedPowerUps[ZGpPowerUpType.Blizzard] = 0;

            // The context must carry gameplay_mode_settings. For PvE, its context map must hold
            // pve_level_played as an integer string, or int.Parse throws.
            var gameplayModeSettings = context.GetValue<ZGameplayModeSettings>("gameplay_mode_settings");
            
            _gameplayModeType = gameplayModeSettings.type;
            switch (_gameplayModeType)
            {
                case ZGameplayModeType.PVE:
                    var data = new Dictionary<string, object>
                    {
                        {
                            "level_index", int.Parse(gameplayModeSettings.context["pve_level_played"])
                        }
                    };
                    
                    TrackEvent("pve_level_started", data);
                    break;
            }
        }

        private void OnGameResultRewardClaim(ZEventContext eventcontext)
        {
            // A claim with no PvE finish since the last game start sends nothing.
            if (_finishedMessage == null)
            {
                return;
            }
            switch (_gameplayModeType)
            {
                case ZGameplayModeType.PVE:
                    var data = new Dictionary<string, object>
                    {
                        {
                            "successful", _finishedMessage.isSuccessful
                        }, {
                            "level_index", int.Parse(_finishedMessage.gameplayModeSettings.context["pve_level_played"])
                        }
                    };
                    
                    foreach (var usedPowerUp in _usedPowerUps)
                    {
                        // Keys are lower-cased power-up names; for example, Hammer used twice adds
                        // hammer_amount_used = 2.
                        data.Add($"{usedPowerUp.Key.ToString().ToLower()}_amount_used", usedPowerUp.Value);
                    }

                    if (_finishedMessage.gameplayModeSettings.type == ZGameplayModeType.PVE)
                    {
                        TrackEvent("pve_level_finished", data);
                    }
                    break;
            }
        }
    }
}
