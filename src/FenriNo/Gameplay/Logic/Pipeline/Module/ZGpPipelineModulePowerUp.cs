/*
 * Carries out power-up commands in the gameplay pipeline and tracks how long a Blizzard effect
 * lasts. Hammer and Blizzard commands each build a power-up over the hero's current room and pass
 * it to ApplyPowerUp. ApplyPowerUp runs the power-up, then the hero's and the room's post-turn
 * step on a fresh turn context, and emits the collected events followed by a used event. Target
 * queries call a per-type function from a static table and emit the targets found, tagged with the
 * room index. Each swipe counts the Blizzard counter down and ends the effect once it drops below
 * zero.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events.Bonus;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Pipeline.Core;
using FenriNo.Gameplay.Logic.Pipeline.Ext;
using FenriNo.Gameplay.Logic.PowerUp;
using FenriNo.Skeleton.Events;
using FenriNo.Settings.Core;
using FenriNo.Settings.Ext.Gameplay.Dungeon;

namespace FenriNo.Gameplay.Logic.Pipeline.Module
{
    public class ZGpPipelineModulePowerUp : ZGpPipelineModule,
        
        ZIGpPipelineHandler<ZGpCmdSwipe>,
        
        ZIGpPipelineHandler<ZGpCmdGpPowerUpHammerUse>,
        ZIGpPipelineHandler<ZGpCmdGpPowerUpBlizzardUse>,
        ZIGpPipelineHandler<ZGpCmdGpPowerUpGetAvailableTargets>
    {
        /// <summary>
        /// Swipes left for a timed effect; only Blizzard ever gets an entry, and a present key
        /// means the effect is still running.
        /// </summary>
        private Dictionary<ZGpPowerUpType, int> _powerUpDictionary = new Dictionary<ZGpPowerUpType, int>();
        
        /// <summary>
        /// Shared by all instances; a power-up type missing from this table makes the target query
        /// emit nothing.
        /// </summary>
        private static Dictionary<ZGpPowerUpType, Func<ZRoom, List<ZGameplayId>>> _powerUpTargetMethods = new Dictionary<ZGpPowerUpType, Func<ZRoom, List<ZGameplayId>>>
        {
            {ZGpPowerUpType.Hammer, ZGpPowerUpHammer.GetAvailableTargets},
            {ZGpPowerUpType.Blizzard, ZGpPowerUpBlizzard.GetAvailableTargets}
        };

        
        [ZGpAttPipelinePriority(value = 2)]
        public void Handle(ZGpCmdSwipe message, Func<ZHandleContext> contextGetter)
        {
            if (_powerUpDictionary.ContainsKey(ZGpPowerUpType.Blizzard))
            { 
                // The counter is decremented before the check, so a start value of 3 runs 3→2→1→0
                // on the first three swipes and the effect ends on the fourth, at -1.
                _powerUpDictionary[ZGpPowerUpType.Blizzard]--;
                if (_powerUpDictionary[ZGpPowerUpType.Blizzard] < 0)
                {
                    contextGetter.Invoke().AddEvents(new ZGpEventGpPowerUpEffectFinished()
                    {
                        powerUpType = ZGpPowerUpType.Blizzard
                    });
                    // Removing the key stops further decrements and finished events until Blizzard
                    // is used again.
                    _powerUpDictionary.Remove(ZGpPowerUpType.Blizzard);
                }
            }
            
        }

        public void Handle(ZGpCmdGpPowerUpHammerUse message, Func<ZHandleContext> contextGetter)
        {
            ApplyPowerUp(new ZGpPowerUpHammer(contextGetter.Invoke().GetHero().currentRoom, message.targetId), contextGetter);
        }

        public void Handle(ZGpCmdGpPowerUpBlizzardUse message, Func<ZHandleContext> contextGetter)
        {
            // Set before applying, and assigned rather than added, so using Blizzard while it runs
            // restarts the count.
            _powerUpDictionary[ZGpPowerUpType.Blizzard] = ZGpEffectModuleFreeze.FREEZE_STEPS;
            ApplyPowerUp(new ZGpPowerUpBlizzard(contextGetter.Invoke().GetHero().currentRoom, message.targets), contextGetter);
        }

        public void Handle(ZGpCmdGpPowerUpGetAvailableTargets message, Func<ZHandleContext> contextGetter)
        {
            // An unknown type is ignored without an error or an event.
            if (_powerUpTargetMethods.ContainsKey(message.powerUpType))
            {
                List<ZGameplayId> targets = _powerUpTargetMethods[message.powerUpType](contextGetter.Invoke().GetHero().currentRoom);
                ZGpEventGpPowerUpAvailableTargetsCalculated ev = new ZGpEventGpPowerUpAvailableTargetsCalculated()
                {
                    powerUpType = message.powerUpType,
                    targets = targets,
                    roomIndex = contextGetter.Invoke().GetHero().currentRoomIndex
                };
                contextGetter.Invoke().AddEvents(ev);
            }
        }

        private void ApplyPowerUp(ZIGpPowerUp powerUp, Func<ZHandleContext> contextGetter)
        {
            List<ZIEvent> ev = powerUp.Apply();
            
            // A new context with an empty event list means GetGpEvents returns only what these
            // post-turn calls add; the hero runs before the room.
            ZTurnContext ctx = new ZTurnContext();
            ctx.SetValue(ZTurnContextKey.gpEvents, new List<ZIEvent>());
            ctx.SetValue(ZTurnContextKey.session, contextGetter.Invoke().GetSession());
            
            contextGetter.Invoke().GetHero().PostTurn(ref ctx);	
            
            contextGetter.Invoke().GetHero().currentRoom.PostTurn(ref ctx);
            ev.AddRange(ctx.GetGpEvents());

            ZGpEventGpPowerUpUsed eventUsed = new ZGpEventGpPowerUpUsed()
            {
                powerUpType = powerUp.type
            };
            // The used event goes last, after the power-up's own events and the post-turn events.
            ev.Add(eventUsed);
            
            contextGetter.Invoke().AddEvents(ev.ToArray());
        }
    }
}
