/*
 * A power-up event that carries a room index and a list of target ids; its DoCloneMembers hook
 * copies both into the instance made by the base Clone.
 */
using FenriNo.Settings.Core;
using System.Collections.Generic;
using System;

namespace FenriNo.Gameplay.Common.Events.Bonus
{
    [Serializable]
    public class ZGpEventGpPowerUpAvailableTargetsCalculated : ZGpEventGpPowerUp
    {
        public List<ZGameplayId> targets;        
        public int roomIndex;

        protected override void DoCloneMembers(ZGpEventGpPowerUp toObject)
        {
            var message = toObject as ZGpEventGpPowerUpAvailableTargetsCalculated;
            if (message != null)
            {
                message.roomIndex = roomIndex;
                // A null list stays null. Otherwise each id is passed through Clone(), and null
                // entries stay null in the same positions.
                message.targets = targets != null ? new List<ZGameplayId>() : null;
                if (targets != null)
                {
                    foreach (var target in targets)
                    {
                        message.targets.Add(target != null ? target.Clone() as ZGameplayId : null);
                    }
                }
            }
        }
    }
}
