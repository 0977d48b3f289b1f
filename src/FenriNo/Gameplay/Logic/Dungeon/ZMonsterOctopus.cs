/*
 * Drives an octopus monster that attacks and moves along diagonals. DoInit adds pathfinding,
 * attack-area, move-area and attack modules on top of the base setup, and Turn reads them every
 * turn. While active and with the hero in view, it attacks if the hero's cell is among its
 * attackable cells, and otherwise steps to the next path cell toward the hero. While inactive it
 * only ticks a freeze effect, if one is attached. All events from the turn go into one list that
 * is handed to the turn context at the end.
 */
using System.Collections.Generic;
using System.Linq;

using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.Utility;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon
{

    public class ZMonsterOctopus : ZMonsterBase<ZMonsterOctopusSettings>
    {
        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);
            
            AddModule(new ZSearchPathModule(ZMoveModuleUtility.GetDefaultMoveTargets(), true));
            AddModule(new ZAttackableAreaModule(ZAttackType.DiagonalAnyCell));
            AddModule(new ZMovableAreaModule(ZMoveType.DiagonalAnyCell));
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
                    var attackModule = GetComponent<ZAttackModule>();
                    // Only the hero's own cell counts as a target. FirstOrDefault returns null
                    // when the hero is in none of the attackable cells, and that null falls
                    // through to movement.
                    var targetCell = attackModule.GetAttackableCells(false).FirstOrDefault(x => x == hero.transform.currentCell);

                    if (targetCell != null)
                    {
                        var events = attackModule.Atack(targetCell);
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
