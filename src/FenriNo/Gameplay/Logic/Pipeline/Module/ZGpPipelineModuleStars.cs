/*
 * Ends a dungeon run and builds its rewards. Health is kept here, starting from the hero settings.
 * On each swipe it scans events already in the handling context: damage lowers health and emits a
 * health-changed event. A destroyed hero ends the run as failed, while destroying a chest or map
 * obstacle, or moving onto a square with an exit, ends it as successful. An interrupt command ends
 * the run as failed. FinishGame chooses an orb count by mode, scales gold and xp by a star index,
 * adds star and orb rewards, and emits one game-finished event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Progress.Common.Reward;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Reward;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Gameplay.Logic.Pipeline.Core;
using FenriNo.Gameplay.Logic.Pipeline.Ext;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Ext.Gameplay.Dungeon;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using FenriNo.Skeleton.Events;
using JalriNor.Model;

namespace FenriNo.Gameplay.Logic.Pipeline.Module
{
    public class ZGpPipelineModuleStars : ZGpPipelineModule,
        ZIGpPipelineHandler<ZGpCmdSwipe>,
        ZIGpPipelineHandler<ZGpCmdGameInterrupt>
    {
        private ZHeroSettings _heroSettings;
        /// <summary>
        /// Base gold from the dungeon settings; GetGold scales it by a percentage.
        /// </summary>
        private int _gold;
        /// <summary>
        /// Only lowered by damage events handled here; there is no clamp, so it can go below zero.
        /// </summary>
        private int _currentHealth;
        private ZStarsSettings _starsSettings;
        /// <summary>
        /// Reaches the finished event only on success; a failed run reports 0.
        /// </summary>
        private float _orbProbability;
        private int _orbBooster;
        private ZGameplayModeSettings _gameplayModeSettings;
        
        public ZGpPipelineModuleStars(ZGameplayModeSettings gameplayModeSettings, ZHeroSettings heroSettings, 
            float orbProbability, int orbBooster)
        {
            // Settings are read once here, so later changes to them are not seen.
            _starsSettings = gameplayModeSettings.dungeonSettings.starsSettings;
            _gameplayModeSettings = gameplayModeSettings;
            _heroSettings = heroSettings;
            _gold = gameplayModeSettings.dungeonSettings.GetGold();
            _currentHealth = heroSettings.health.value;
            _orbProbability = orbProbability;
            _orbBooster = orbBooster;
        }
        
        [ZGpAttPipelinePriority(value = 1)]
        public void Handle(ZGpCmdSwipe command, Func<ZHandleContext> contextGetter)
        {
            // Reads events already collected in the context for this swipe instead of receiving
            // them as commands.
            List<ZIEvent> events = contextGetter.Invoke().GetEvents();
            foreach (ZGpEventHeroDamageGot message in events.FindAll(x => x is ZGpEventHeroDamageGot).Cast<ZGpEventHeroDamageGot>())
            {
                Handle(message, contextGetter);
            }
            
            foreach (ZGpEventHeroDestroyed message in events.FindAll(x => x is ZGpEventHeroDestroyed).Cast<ZGpEventHeroDestroyed>())
            {
                FinishGame(isSuccessful: false, contextGetter: contextGetter);
            }
            
            foreach (ZGpEventObstacleDestroyed message in events.FindAll(x => x is ZGpEventObstacleDestroyed).Cast<ZGpEventObstacleDestroyed>())
            {
                // The event identifies the obstacle by the full name of its settings type, so the
                // comparison uses type name strings.
                if(message.objectType == typeof(ZObstacleChestSettings).FullName || 
                   message.objectType == typeof(ZObstacleMapSettings).FullName)
                {
                    FinishGame(isSuccessful: true, contextGetter: contextGetter);
                }
            }
            
            foreach (ZGpEventHeroMoved message in events.FindAll(x => x is ZGpEventHeroMoved).Cast<ZGpEventHeroMoved>())
            {
                var roomObjects = contextGetter.Invoke().GetHero().currentRoom
                    .GetRoomObjectsByPosition(message.to);
                // The position lookup can return null, so the check comes before searching for an
                // exit.
                if (roomObjects != null)
                {
                    int index = roomObjects.FindIndex(x => x is ZObstacleExit);
                    if (index >= 0)
                    {
                        FinishGame(isSuccessful: true, contextGetter: contextGetter);
                    }
                }
            }
        }
        
        [ZGpAttPipelinePriority(value = 1)]
        public void Handle(ZGpCmdGameInterrupt command, Func<ZHandleContext> contextGetter)
        {
            FinishGame(isSuccessful: false, contextGetter: contextGetter);
        }

        public void FinishGame(bool isSuccessful, Func<ZHandleContext> contextGetter)
        {
            // Random index into roomsExplorationSettings. It is only read for Pve and Raide
            // modes.
            int explorationIndex = ZRandomUtility.Range(0, 2);
            int orbCount = 0;
            ZGameplayModeSettings sessionGameplayModeSettings =
                contextGetter.Invoke().GetSession().gameplayModeSettings;
            // Mode and orbs come from the settings given to the constructor, while the event
            // reports the session's settings.
            if (_gameplayModeSettings.type == ZGameplayModeType.Retrive)
            {
                // int.Parse throws if the stored text is not an integer.
                orbCount = int.Parse(_gameplayModeSettings.context["stolen_orb"]);
            }
            else if(_gameplayModeSettings.type == ZGameplayModeType.Pve 
                    || _gameplayModeSettings.type == ZGameplayModeType.Raide)
            {
                orbCount = _gameplayModeSettings.dungeonSettings.roomsExplorationSettings[explorationIndex].orbs;
            }
            else if (_gameplayModeSettings.type == ZGameplayModeType.Revenge)
            {
                orbCount = _gameplayModeSettings.dungeonSettings.GetOrbs();
            }
            ZGpEventGameFinished gpEventGameFinished = new ZGpEventGameFinished()
            {
                gameplayModeSettings = sessionGameplayModeSettings,
                isSuccessful = isSuccessful,
                orbProbability = isSuccessful ? _orbProbability : 0f
            };
            // Success reads index 3 of the settings tables and failure reads index -1; a reward is
            // added only when its value is positive.
            int gold = GetGold(isSuccessful ? 3 : -1);
            if (gold > 0)
                gpEventGameFinished.rewards.Add((ZRewardBaseSettings) new ZRewardGoldSettings()
                {
                    value = gold
                });
            int xp = GetXp(isSuccessful ? 3 : -1);
            if (xp > 0)
                gpEventGameFinished.rewards.Add((ZRewardBaseSettings) new ZRewardXpSettings()
                {
                    value = xp
                });
            if (isSuccessful)
            {
                // Only Pve, Revenge and Raide runs earn a star, so Retrive gets none.
                if (_gameplayModeSettings.type == ZGameplayModeType.Pve || 
                    _gameplayModeSettings.type == ZGameplayModeType.Revenge 
                    || _gameplayModeSettings.type == ZGameplayModeType.Raide)
                {
                    gpEventGameFinished.rewards.Add(new ZRewardStarSettings()
                    {
                        count = 1
                    });
                }
            }
            // The orb count does not depend on success, so a failed Retrive, Pve, Raide or Revenge
            // run can still carry orbs; other modes keep 0 and get none.
            if (orbCount > 0)
            {
                gpEventGameFinished.rewards.Add((ZRewardBaseSettings) new ZRewardOrbSettings()
                {
                    value = orbCount,
                    booster = _orbBooster
                });
            }
                
            contextGetter.Invoke().AddEvents(gpEventGameFinished);
        }

        private void Handle(ZGpEventHeroDamageGot message, Func<ZHandleContext> contextGetter)
        {
            // The old value is rebuilt by adding the damage back; for example, 10 health and 3
            // damage give new 7 and old 10.
            _currentHealth -= message.damage;
            ZGpEventHealthChanged gpEventHealthChanged = new ZGpEventHealthChanged()
            {
                newValue = _currentHealth,
                oldValue = _currentHealth + message.damage
            };
            contextGetter.Invoke().AddEvents(gpEventHealthChanged);
        }

        private int GetGold(int stars)
        {
            // The cast truncates, so 0.35 of 150 gold, which is 52.5, becomes 52.
            return (int) (this._starsSettings.goldPercentages[stars] * (float) this._gold);
        }

        /// <summary>
        /// Modes outside the five listed earn 0 experience.
        /// </summary>
        private int GetXp(int stars)
        {
            int xp = 0;
            if (_gameplayModeSettings.type == ZGameplayModeType.Explore ||
                _gameplayModeSettings.type == ZGameplayModeType.Raide ||
                _gameplayModeSettings.type == ZGameplayModeType.Retrive ||
                _gameplayModeSettings.type == ZGameplayModeType.Revenge ||
                _gameplayModeSettings.type == ZGameplayModeType.Pve)
                xp = this._starsSettings.xp[stars];
            return xp;
        }
    }
}
