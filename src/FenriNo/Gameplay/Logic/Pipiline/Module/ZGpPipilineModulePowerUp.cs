/*
 * Handles power-up commands for the hero's current room and tracks how long a Blizzard stays
 * active. The use handlers apply a power-up, run the hero's and then the room's post-turn step,
 * and add the resulting events to the handle context. The swipe handler counts the Blizzard down
 * and reports when the effect ends, and target queries call a per-type function and report its
 * result for the current room.
 */
using System;
using System.Collections.Generic;
using FenriNo.Skeleton.Events;
using FenriNo.Common.Settings.Gameplay.PowerUp;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events.Bonus;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.PowerUp;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Logic.Pipiline.Module
{
    public class ZGpPipilineModulePowerUp : ZGpPipilineModule, 
        ZIGpPipileneHandler<ZGpCmdSwipe>, 
        ZIGpPipileneHandler<ZGpCmdGpPowerUpHammerUse>,
        ZIGpPipileneHandler<ZGpCmdGpPowerUpBlizzardUse>,
        ZIGpPipileneHandler<ZGpCmdGpPowerUpGetAvailableTargets>
    {
        /// <summary>
        /// A power-up type with no entry here makes the available-targets handler add no event.
        /// </summary>
        private static Dictionary<ZGpPowerUpType, Func<ZRoom, List<ZGameplayId>>> _powerUpTargetMethods = new Dictionary<ZGpPowerUpType, Func<ZRoom, List<ZGameplayId>>>()
        {
            {ZGpPowerUpType.Hammer, ZGpPowerUpHammer.GetAvailableTargets},
            {ZGpPowerUpType.Blizzard, ZGpPowerUpBlizzard.GetAvailableTargets},
        };
        
        /// <summary>
        /// Remaining swipes per active effect; only Blizzard is counted, and the count belongs to
        /// this module instance, not to the context.
        /// </summary>
        private Dictionary<ZGpPowerUpType, int> _powerUpDictionary = new Dictionary<ZGpPowerUpType, int>();

        public ZGpPipilineModulePowerUp()
        {
        }

        /// <summary>
        /// The effect ends only once the counter drops below zero, so it lasts one swipe longer
        /// than its start value. If FREEZE_STEPS were 3, swipes would take it to 2, 1, 0 and -1,
        /// and the fourth swipe would emit the finished event and remove the entry.
        /// </summary>
        [ZGpAttPipelinePriority(value = 2)]
        public void Handle(ZGpCmdSwipe message, Func<ZHandleContext> contextGetter)
        {
            if (_powerUpDictionary.ContainsKey(ZGpPowerUpType.Blizzard))
            {
                _powerUpDictionary[ZGpPowerUpType.Blizzard] --;
                if (_powerUpDictionary[ZGpPowerUpType.Blizzard] < 0)
                {
                    var evt = new ZGpEventGpPowerUpEffectFinished()
                    {
                        powerUpType = ZGpPowerUpType.Blizzard
                    };
                    contextGetter().AddEvents(evt);
                    
                    _powerUpDictionary.Remove(ZGpPowerUpType.Blizzard);
                }
            }
        }

        public void Handle(ZGpCmdGpPowerUpHammerUse message, Func<ZHandleContext> contextGetter)
        {
            ApplyPowerUp(new ZGpPowerUpHammer(contextGetter().GetHero().currentRoom, message.targetId), contextGetter);
        }

        public void Handle(ZGpCmdGpPowerUpBlizzardUse message, Func<ZHandleContext> contextGetter)
        {
            // The counter is set before the power-up is applied, so using Blizzard again while it
            // is active restarts the count.
            _powerUpDictionary[ZGpPowerUpType.Blizzard] = ZGpEffectModuleFreeze.FREEZE_STEPS;
            ApplyPowerUp(new ZGpPowerUpBlizzard(contextGetter().GetHero().currentRoom, message.targets), contextGetter);
        }

        public void Handle(ZGpCmdGpPowerUpGetAvailableTargets message, Func<ZHandleContext> contextGetter)
        {
            if (_powerUpTargetMethods.ContainsKey(message.powerUpType))
            {
                var targets = _powerUpTargetMethods[message.powerUpType](contextGetter().GetHero().currentRoom);
                var evt = new ZGpEventGpPowerUpAvailableTargetsCalculated
                {
                    powerUpType = message.powerUpType,
                    targets = targets,
                    roomIndex = contextGetter().GetHero().currentRoomIndex
                };
                contextGetter().AddEvents(evt);
            }
        }

        private void ApplyPowerUp(ZIGpPowerUp powerUp, Func<ZHandleContext> contextGetter)
        {
            // Apply's events come first, then the events the post-turn steps collect, then the
            // used event, and all reach the handle context in that order.
            var events = powerUp.Apply();
            
            var session = contextGetter().GetSession();
            // A fresh turn context with an empty event list, so only the events raised by these
            // post-turn steps are collected.
            var context = new ZTurnContext();
            context.SetValue(ZTurnContextKey.gpEvents, new List<ZIEvent>());
            context.SetValue(ZTurnContextKey.session, session);
            
            var hero = contextGetter().GetHero();
            hero.PostTurn(ref context);
            // The room is read after hero.PostTurn, so if that step changes the hero's current
            // room, the new room is the one that runs PostTurn.
            var room = hero.currentRoom;
            room.PostTurn(ref context);
            
            events.AddRange(context.GetGpEvents());
            
            var evt = new ZGpEventGpPowerUpUsed
            {
                powerUpType = powerUp.type
            };
            events.Add(evt);
            
            contextGetter().AddEvents(events.ToArray());
        }
    }
}
