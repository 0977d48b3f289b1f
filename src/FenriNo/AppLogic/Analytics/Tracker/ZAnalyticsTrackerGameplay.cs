/*
 * Turns gameplay bus traffic and named game events into analytics events for a single run. DoBegin
 * registers the tracker for hero room transfers, damage, game end and three power-up or interrupt
 * commands, plus the game_started and hammer subscriptions, and DoEnd removes the same set.
 * OnGameStarted must run first, because it stores the mode settings, the mode type and the hero's
 * base health that the other handlers read. The damage handler lowers the stored health, and the
 * room-transfer and game-finished handlers turn that remaining health into a star count for Raide
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Controller;
using FenriNo.Gameplay.View.Hero;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Store;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using JalriNor.Skeleton;
using ZSettingsKey = FenriNo.AppLogic.Settings.Common.ZSettingsKey;
using ZSettingsManager = FenriNo.AppLogic.Settings.Common.ZSettingsManager;

namespace FenriNo.AppLogic.Analytics.Tracker
{
    public class ZAnalyticsTrackerGameplay : ZAnalyticsTrackerT<ZAnalyticsEventGameplay>,
                                             ZIEventHandler<ZGpEventHeroRoomTransfered>,
                                             ZIEventHandler<ZGpEventGameFinished>,
                                             ZIEventHandler<ZGpEventHeroDamageGot>,
                                             ZICommandHandler<ZGpCmdGpPowerUpHammerUse>,
                                             ZICommandHandler<ZGpCmdGpPowerUpBlizzardUse>,
                                             ZICommandHandler<ZGpCmdGameInterrupt>
    {
        /// <summary>
        /// Set by OnGameStarted; the death, room-transfer and game-finished handlers index its
        /// dungeon rooms for the room_id parameter.
        /// </summary>
        private ZGameplayModeSettings _gameplayModeSettings;
        /// <summary>
        /// Starts at the hero's base health in OnGameStarted and is changed only by the damage
        /// handler; the Raide star count and the hit-safe check read it.
        /// </summary>
        private int                   _health;
        /// <summary>
        /// Escape until a game starts; Escape matches neither death branch, so no death event is
        /// tracked in that mode.
        /// </summary>
        private ZGameplayModeType     _gameType = ZGameplayModeType.Escape;

        protected override void DoBegin()
        {
            // Handlers sit on the bus named gameplay; DoEnd must unregister each type here so the
            // tracker stops receiving messages after it ends.
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventHeroRoomTransfered>(this);
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventHeroDamageGot>(this);
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGameFinished>(this);
            FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay").RegisterHandler<ZGpCmdGpPowerUpHammerUse>(this);
            FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay").RegisterHandler<ZGpCmdGpPowerUpBlizzardUse>(this);
            FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay").RegisterHandler<ZGpCmdGameInterrupt>(this);
            // Named subscriptions are matched by string, and DoEnd removes them with
            // TryUnsubscribeEvent.
            this.SubscribeEvent("game_started",       OnGameStarted);
            this.SubscribeEvent("hammer_activated",   OnHammerActivated);
            this.SubscribeEvent("hammer_deactivated", OnHammerDeactivated);
        }

        protected override void DoEnd()
        {
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventHeroRoomTransfered>(this);
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventHeroDamageGot>(this);
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGameFinished>(this);
            FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay").UnRegisterHandler<ZGpCmdGpPowerUpHammerUse>(this);
            FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay").UnRegisterHandler<ZGpCmdGpPowerUpBlizzardUse>(this);
            FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay").UnRegisterHandler<ZGpCmdGameInterrupt>(this);
            this.TryUnsubscribeEvent("game_started",       OnGameStarted);
            this.TryUnsubscribeEvent("hammer_activated",   OnHammerActivated);
            this.TryUnsubscribeEvent("hammer_deactivated", OnHammerDeactivated);
        }

        /// <summary>
        /// Subtracts each hit from the stored health and tracks a death once health reaches zero or
        /// less, with the room taken from the message's room index. Every further hit while health
        /// is at or below zero tracks another death.
        /// </summary>
        public void Handle(ZGpEventHeroDamageGot message)
        {
            _health -= message.damage;
            
            if (_health <= 0)
            {
                var eventParameters = new Dictionary<string, object>
                {
                    {
                        "room_id", // ROOM id
                        _gameplayModeSettings.dungeonSettings.rooms[message.roomIndex].roomId.value
                    }
                };
                
                // Raide, Retrive and Revenge count as pvp deaths and Explore as pve; any other
                // mode tracks nothing.
                if (_gameType == ZGameplayModeType.Raide || 
                    _gameType == ZGameplayModeType.Retrive ||
                    _gameType == ZGameplayModeType.Revenge)
                {
                    TrackEvent("pvp_player_dies",
                               eventParameters);
                }
                else if (_gameType == ZGameplayModeType.Explore)
                {
                    TrackEvent("pve_player_dies",
                               eventParameters);
                }
            }
        }

        /// <summary>
        /// Only for Raide: a room transfer marks leaving the first room, so room_id comes from
        /// rooms[0].
        /// </summary>
        public void Handle(ZGpEventHeroRoomTransfered message)
        {
            if (_gameType == ZGameplayModeType.Raide)
            {
                // The float cast keeps the ratio fractional: 45 of a base 60 gives 0.75 rather
                // than the integer 0.
                var hpPercentage = (float) _health /
                                   ZHeroViewController.current.settings.health.baseValue;

                var starsSettings = ZSettingsManager
                                         .instance
                                         .GetSettings<ZStarsSettings>(ZSettingsKey.For<ZStarsSettings>(ZGameplayModeType.Raide.ToString()));

                // Takes the last threshold entry whose Value is at least the health ratio and
                // reports its Key as stars. With entries (1, 0.3), (2, 0.6), (3, 0.9) in that
                // order and a ratio of 0.75, entries 1 and 2 match and 2 is reported. If none
                // match, the default entry's Key is reported.
                var starsEarned = starsSettings.healthPercentages.LastOrDefault(x =>
                                                                                {
                                                                                    return x.Value >= hpPercentage;
                                                                                })
                                                            .Key;

                var eventParameters = new Dictionary<string, object>
                                      {
                                          {
                                              "room_id",          // ROOM id
                                              _gameplayModeSettings.dungeonSettings.rooms[0].roomId.value
                                          },
                                          { "hero_hp",      _health          },

                                          { "stars_amount", starsEarned }
                                      };

                // The portal event goes out without parameters, before the first-room summary.
                TrackEvent("pvp_player_entered_portal");
                TrackEvent("pvp_first_room_completed", eventParameters);

                // Exact equality with base health means no damage has been counted since the game
                // started.
                if (_health == ZHeroViewController.current.settings.health.baseValue)
                {
                    TrackEvent("pvp_player_hit_safe");
                }
            }
        }

        /// <summary>
        /// Raide only: the game end is reported as completing the second room, so room_id comes
        /// from rooms[1], and the stars use the same threshold lookup as the room transfer.
        /// </summary>
        public void Handle(ZGpEventGameFinished message)
        {
            if (_gameType == ZGameplayModeType.Raide)
            {
                var hpPercentage = (float) _health /
                                   ZHeroViewController.current.settings.health.baseValue;

                var starsSettings = ZSettingsManager
                                         .instance
                                         .GetSettings<ZStarsSettings>(ZSettingsKey.For<ZStarsSettings>(ZGameplayModeType.Raide.ToString()));

                var starsEarned = starsSettings.healthPercentages.LastOrDefault(x =>
                                                                                {
                                                                                    return x.Value >= hpPercentage;
                                                                                })
                                                            .Key;

                var eventParameters = new Dictionary<string, object>
                                      {
                                          {
                                              "room_id",          // ROOM id
                                              _gameplayModeSettings.dungeonSettings.rooms[1].roomId.value
                                          },
                                          { "hero_hp",      _health          },

                                          { "stars_amount", starsEarned }
                                      };

                TrackEvent("pvp_second_room_completed", eventParameters);
            }
        }

        /// <summary>
        /// The three command handlers report the mode last stored by OnGameStarted, or Escape
        /// before any game has started.
        /// </summary>
        public void Handle(ZGpCmdGpPowerUpHammerUse message)
        {
            var eventParameters = new Dictionary<string, object> {{"game_mode", _gameType.ToString()}};
            
            TrackEvent("pvp_hammer_used", eventParameters);
        }

        public void Handle(ZGpCmdGpPowerUpBlizzardUse message)
        {
            var eventParameters = new Dictionary<string, object> {{"game_mode", _gameType.ToString()}};
            
            TrackEvent("pvp_blizzard_activated", eventParameters);
        }

        public void Handle(ZGpCmdGameInterrupt message)
        {
            var eventParameters = new Dictionary<string, object> {{"game_mode", _gameType.ToString()}};
            
            TrackEvent("player_exit", eventParameters);
        }

        /// <summary>
        /// Reads gameplay_mode_settings and player_hp from the event context; the tracked player_hp
        /// is the context value, while the stored health is the hero's base health.
        /// </summary>
        private void OnGameStarted(ZEventContext context)
        {
            _gameplayModeSettings = context.GetValue<ZGameplayModeSettings>("gameplay_mode_settings");
            _gameType             = _gameplayModeSettings.type;
            _health               = ZHeroViewController.current.settings.health.baseValue;
            
            var eventParameters = 
                new Dictionary<string, object>
                {
                    {"game_mode", _gameType.ToString()},
                    {"player_hp", context.GetValue<int>("player_hp")}
                };
            
            TrackEvent("game_started", eventParameters);
        }
        
        /// <summary>
        /// Hammer activation and deactivation arrive through named subscriptions, not the command
        /// bus, and report only the game mode.
        /// </summary>
        private void OnHammerActivated(ZEventContext context)
        {
            var eventParameters = new Dictionary<string, object>
            {
                {"game_mode", _gameType.ToString()},
            };
            
            TrackEvent("pvp_hammer_activated", eventParameters);
        }

        private void OnHammerDeactivated(ZEventContext context)
        {
            var eventParameters = new Dictionary<string, object>
            {
                {"game_mode", _gameType.ToString()},
            };
            
            TrackEvent("pvp_hammer_deactivated", eventParameters);
        }
    }
}
