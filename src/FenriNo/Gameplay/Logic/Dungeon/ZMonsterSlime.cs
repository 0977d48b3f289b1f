/*
 * Drives a slime whose preparation module cycles one step per ZSlimeState value and reports that
 * state on every unfrozen turn. When active and the hero is in view, it attacks the cell from
 * GetAttackCell or else moves one path cell toward the hero. After that, whether active or not, an
 * attached freeze effect is updated and blocks the preparation step. Without a freeze, the
 * preparation module advances and a state-changed event with the current step is appended after
 * any attack or move events.
 */
using System;
using System.Collections.Generic;

using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.Utility;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    
    public class ZMonsterSlime : ZMonsterBase<ZMonsterSlimeSettings>
    {
        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);
            
            // The step count equals the number of ZSlimeState members, so each step maps to one
            // state when it is cast in GetStateChanged.
            AddModule(new ZPreparationModule(Enum.GetValues(typeof(ZSlimeState)).Length, 1));
            AddModule(new ZSearchPathModule(ZMoveModuleUtility.GetDefaultMoveTargets(), true));
            AddModule(new ZAttackableAreaModule(ZAttackType.CrossAnyCell));
            AddModule(new ZAttackModule(_settings.attack.value, ZAttackModuleUtility.GetHeroAttackableTargets()));
            AddModule(new ZMovableAreaModule(ZMoveType.CrossAnyCell));
        }

        public override void Turn(ref ZTurnContext turnContext)
        {
            var gpEvents = new List<ZIEvent>();

            var hero = turnContext.GetHero();

            if (isActive && GetComponent<ZFieldOfViewCheckerModule>().CheckIfInFieldOfView(hero))
            {
                var attackCell = this.GetAttackCell();

                if (attackCell != null)
                {
                    var events = GetComponent<ZAttackModule>().Atack(attackCell);
                    gpEvents.AddRange(events);
                }
                else
                {
                    var targetPathCell = GetComponent<ZSearchPathModule>().FindTargetCell(hero);

                    if (targetPathCell != null)
                    {
                        gpEvents.AddIfNotNull(transform.Move(targetPathCell));
                    }
                }
            }

            // This freeze check runs even while the slime is active. A freeze suppresses both the
            // preparation step and the state event.
            var freezeModule = GetComponent<ZGpEffectModuleFreeze>();
            if (freezeModule != null)
            {
                freezeModule.Update(ref turnContext);
            }
            else
            {
                var preparationModule = GetComponent<ZPreparationModule>();

                if (preparationModule != null)
                {
                    preparationModule.Turn();
                }
                
                gpEvents.Add(GetStateChanged());
            }
            
            turnContext.AddGpEvents(gpEvents);
        }

        public override void PostTurn(ref ZTurnContext turnContext)
        {
            // do nothing
        }

        private ZIEvent GetStateChanged()
        {
            var preparationModule = GetComponent<ZPreparationModule>();
            // currentStep is cast straight to ZSlimeState, which depends on steps staying within
            // the enum member count set in DoInit.
            var gpEvent = new ZGpEventMonsterSlimeStateChanged()
            {
                roomIndex = transform.currentCell.room.index,
                objectId = id,
                monsterState = (ZSlimeState)preparationModule.currentStep
            };

            return gpEvent;
        }
    }
}
