/*
 * Drives an orc monster whose attack and movement areas are both cross-shaped. When active and the
 * hero is in view, it attacks the cell chosen by the GetAttackCell extension; if that gives null,
 * it moves to the next cell from the path search. When inactive it only updates an attached freeze
 * effect. Events are collected locally and pushed to the turn context once, at the end of Turn.
 */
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

    public class ZMonsterOrk : ZMonsterBase<ZMonsterOrkSettings>
    {
        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);
            
            AddModule(new ZSearchPathModule(ZMoveModuleUtility.GetDefaultMoveTargets(), true));
            AddModule(new ZAttackableAreaModule(ZAttackType.CrossAnyCell));
            AddModule(new ZMovableAreaModule(ZMoveType.CrossAnyCell));
            AddModule(new ZAttackModule(_settings.attack.value, ZAttackModuleUtility.GetHeroAttackableTargets()));
        }

        public override void PostTurn(ref ZTurnContext turnContext)
        {
            // do nothing
        }

        public override void Turn(ref ZTurnContext turnContext)
        {
            var gpEvents = new List<ZIEvent>();

            var hero = turnContext.GetHero();

            if (isActive)
            {
                if (GetComponent<ZFieldOfViewCheckerModule>().CheckIfInFieldOfView(hero))
                {
                    // The target comes from the shared GetAttackCell extension rather than from an
                    // inline match against the hero's cell. A null result means there is nothing
                    // to attack this turn, so the monster moves instead.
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
            }
            else
            {
                var freezeModule = GetComponent<ZGpEffectModuleFreeze>();
                if (freezeModule != null)
                {
                    freezeModule.Update(ref turnContext);
                }
            }

            turnContext.AddGpEvents(gpEvents);
        }
    }

}
