/*
 * Drives a monster that attacks in a straight line and moves on a cross pattern, but must face a
 * cell before entering it. When active and the hero is in view, it attacks the cell from
 * GetAttackCell. Otherwise it takes the next path cell toward the hero and moves only if that cell
 * lies one step ahead in its current rotation. If not, it rotates using the hero's position and
 * ends the turn. When inactive it only updates an attached freeze effect, and all events go to the
 * turn context at the end.
 */
using System.Collections.Generic;

using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.Utility;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Ext.Gameplay;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    
    public class ZMonsterVader : ZMonsterBase<ZMonsterVaderSettings>
    {
        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);
            
            // Pathfinding uses the default-and-hero target set with false, the same setup as the
            // poison slime.
            AddModule(new ZSearchPathModule(ZMoveModuleUtility.GetDefaultAndHeroMoveTargets(), false));
            AddModule(new ZAttackableAreaModule(ZAttackType.Straight));
            AddModule(new ZAttackModule(_settings.attack.value, ZAttackModuleUtility.GetHeroAttackableTargets()));
            AddModule(new ZMovableAreaModule(ZMoveType.CrossAnyCell));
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
                            // The position plus the single-step offset of the current rotation
                            // gives the cell directly ahead.
                            var rotationVector = transform.positionInRoom + transform.rotation.GetSingleMoveByDirection();

                            if (targetPathCell.roomPosition == rotationVector)
                            {
                                gpEvents.AddIfNotNull(transform.Move(targetPathCell));
                            }
                            else
                            {
                                // FindRotation is given both the path cell and the hero's
                                // position. Only the resulting turn is emitted, so the move waits
                                // for a later turn.
                                var direction = this.FindRotation(targetPathCell.roomPosition, hero.transform.positionInRoom);
                                gpEvents.AddIfNotNull(transform.Rotate(direction));
                            }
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
