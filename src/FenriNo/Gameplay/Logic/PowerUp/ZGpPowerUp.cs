/*
 * Two power-ups that act on one room. Blizzard puts a freeze effect on a list of chosen room
 * objects, and Hammer deals damage equal to one target's current health. Each has a static
 * GetAvailableTargets that lists the ids of the room's living monsters, which a caller can offer
 * as choices before building the power-up. Apply performs the effect on the room's objects and
 * returns the resulting events for the caller to publish.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Bonus;
using FenriNo.Gameplay.Common.Events.Room.Object.Effects;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Skeleton.Events;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Logic.PowerUp
{
    public class ZGpPowerUpBlizzard : ZIGpPowerUp
    {
        public ZGpPowerUpType type => ZGpPowerUpType.Blizzard;
        private ZRoom _targetRoom;
        private List<ZGameplayId> _targetIds;
        
        public ZGpPowerUpBlizzard(ZRoom targetRoom, List<ZGameplayId> targetIds)
        {
            _targetRoom = targetRoom;
            _targetIds = targetIds;
        }

        public static List<ZGameplayId> GetAvailableTargets(ZRoom targetRoom)
        {
            List<ZGameplayId> availableTargetIds = new List<ZGameplayId>();
            foreach (var roomObject in targetRoom.FindObjectInRoom())
            {
                // Skips every object that is not a monster, and monsters whose isAlive is false,
                // so only living monsters can be targeted.
                if(roomObject is not ZMonsterBase{isAlive:true} monster)
                    continue;

                availableTargetIds.Add(monster.id);
            }

            return availableTargetIds;
        }
        
        /// <summary>
        /// Returns one frozen event per target id in list order; an empty id list gives an empty
        /// event list, and no effect-finished event is added here, unlike Hammer.
        /// </summary>
        public List<ZIEvent> Apply()
        {
            List<ZIEvent> events = new();

            for(int i = 0; i < _targetIds.Count; i++)
            {
                var targetId = _targetIds[i];
                // Each id is resolved in the stored room and gets a new freeze module lasting the
                // fixed FREEZE_STEPS count.
                _targetRoom.GetRoomObjectById(targetId).AddModule(new ZGpEffectModuleFreeze(ZGpEffectModuleFreeze.FREEZE_STEPS));
                var freezeEvent = new ZGpEventRoomObjectFrozen
                {
                    objectId = targetId,
                    roomIndex = _targetRoom.index
                };
                events.Add(freezeEvent);
            }

            return events;
        }
    }
    
    public class ZGpPowerUpHammer : ZIGpPowerUp
    {
        public ZGpPowerUpType type => ZGpPowerUpType.Hammer;
        
        private ZRoom _targetRoom;
        private ZGameplayId _targetId;

        public ZGpPowerUpHammer(ZRoom targetRoom, ZGameplayId targetId)
        {
            _targetRoom = targetRoom;
            _targetId = targetId;
        }
        
        /// <summary>
        /// Same target rule as Blizzard: only living monsters in the room.
        /// </summary>
        public static List<ZGameplayId> GetAvailableTargets(ZRoom targetRoom)
        {
            List<ZGameplayId> availableTargetIds = new List<ZGameplayId>();
            foreach (var roomObject in targetRoom.FindObjectInRoom())
            {
                if(roomObject is not ZMonsterBase{isAlive:true} monster)
                    continue;

                availableTargetIds.Add(monster.id);
            }

            return availableTargetIds;
        }
        
        
        public List<ZIEvent> Apply()
        {
            List<ZIEvent> bonusDamageEvents = null;
            
            var healthModule = _targetRoom.GetRoomObjectById(_targetId).GetComponent<ZHealthModule>();
            if (healthModule != null)
            {
                // Requests damage equal to the target's current hit points, for example 7 for a
                // target left with 7, and keeps whatever events the health module returns.
                bonusDamageEvents = healthModule.ApplyDamage(healthModule.currentHp);
            }

            // Covers a target with no health module, or a null result from ApplyDamage, so the
            // finished event below can always be appended.
            if (bonusDamageEvents == null)
            {
                bonusDamageEvents = new List<ZIEvent>();
            }

            // The effect-finished event is always the last event returned.
            bonusDamageEvents.Add(new ZGpEventGpPowerUpEffectFinished { powerUpType = ZGpPowerUpType.Hammer });
            return bonusDamageEvents;
        }
    }
}
