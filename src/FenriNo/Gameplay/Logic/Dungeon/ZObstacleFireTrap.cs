/*
 * Drives a stationary fire trap that attacks heroes and monsters on its own cell and cycles
 * through ZFireTrapState steps. Each Turn attacks first, then advances the preparation module,
 * then reports the resulting step as a state-changed event. Only the attack needs isActive; the
 * advance and the event happen on every call. PostTurn does nothing.
 */
using System;
using System.Collections.Generic;

using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.Utility;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    public class ZObstacleFireTrap : ZObstacleBase<ZObstacleFireTrapSettings>, ZITurnable
    {
        public int turnInitiative { get; private set; }

        public int postTurnInitiative { get; private set; }

        public bool isAlive { get { return true; } }

        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);

            AddModule(new ZFieldOfViewCheckerModule());
            AddModule(new ZAttackableAreaModule(ZAttackType.CurrentPosition));
            AddModule(new ZAttackModule(_settings.attack.value, ZAttackModuleUtility.GetHeroAndMonstersAttackableTargets()));
            // The step count equals the number of ZFireTrapState members, which GetStateChanged
            // relies on when it casts currentStep to that enum.
            AddModule(new ZPreparationModule(Enum.GetValues(typeof(ZFireTrapState)).Length, 1));

            turnInitiative = ZTurnInitiativeValue.obstaclesInitiative;
            postTurnInitiative = ZPostTurnInitiativeValue.obstaclesInitiative;
        }

        public void Turn(ref ZTurnContext turnContext)
        {
            var events = new List<ZIEvent>();

            if (isActive == true)
            {
                var attackCell = this.GetAttackCell();
                if (attackCell != null)
                {
                    var damageEvents = GetComponent<ZAttackModule>().Atack(attackCell);
                    events.AddRange(damageEvents);
                }
            }

            var preparationModule = GetComponent<ZPreparationModule>();

            if (preparationModule != null)
            {
                preparationModule.Turn();
            }

            // Built after the advance, so the reported step is the new one rather than the step in
            // place during this turn's attack; it is added whether or not the trap is active.
            events.Add(GetStateChanged());
            turnContext.AddGpEvents(events);
        }

        public void PostTurn(ref ZTurnContext turnContext)
        {
        }

        /// <summary>
        /// Tags the event with the room index and this object's id so the state change can be
        /// matched to this trap.
        /// </summary>
        private ZIEvent GetStateChanged()
        {
            var preparationModule = GetComponent<ZPreparationModule>();
            return new ZGpEventObstacleFireTrapStateChanged()
            {
                roomIndex = transform.currentCell.room.index,
                objectId = id,
                fireTrapState = (ZFireTrapState)preparationModule.currentStep
            };
        }
    }
}
