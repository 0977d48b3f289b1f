/*
 * Drives a poison obstacle that, on each active Turn, attacks only hero targets on its own cell.
 * PostTurn ages it only while its linked monster is missing or dead, and removes it through
 * DeleteObject once its age passes the turn limit. Turn hands its events list to the turn context
 * even when the list is empty.
 */
using System.Collections.Generic;

using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.Utility;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    public class ZObstaclePoison : ZObstacleBase<ZObstaclePoisonSettings>, ZITurnable
    {
        /// <summary>
        /// -1 means no limit: PostTurn's removal check requires a value other than -1, so at this
        /// value PostTurn never removes the obstacle.
        /// </summary>
        private int _liveTurnCount = -1;

        private int _currentTurn;

        public int turnInitiative { get; private set; }

        public int postTurnInitiative { get; private set; }

        public bool isAlive { get; private set; }

        /// <summary>
        /// While this monster is set and alive, PostTurn neither ages nor removes the obstacle.
        /// </summary>
        public ZMonsterPoisonSlime monster { get; set; }

        protected override void DoInit(ZRoomCellBase cell)
        {
            base.DoInit(cell);

            AddModule(new ZFieldOfViewCheckerModule());
            AddModule(new ZAttackableAreaModule(ZAttackType.CurrentPosition));
            // Unlike the traps, which use the hero-and-monsters target list, this attack uses the
            // hero-only list.
            AddModule(new ZAttackModule(_settings.attack.value, ZAttackModuleUtility.GetHeroAttackableTargets()));

            isAlive = true;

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

            turnContext.AddGpEvents(events);
        }

        public void PostTurn(ref ZTurnContext turnContext)
        {
            var events = new List<ZIEvent>();

            if (isActive == true)
            {
                if (monster == null || monster.isAlive == false)
                {
                    ++_currentTurn;

                    // isAlive guards against a second destroy event once the obstacle has been
                    // removed.
                    if (isAlive == true && _liveTurnCount != -1 && _currentTurn > _liveTurnCount)
                    {
                        events.AddRange(DeleteObject());
                    }

                    turnContext.AddGpEvents(events);
                }
            }
        }

        /// <summary>
        /// Builds the destroy event before Dispose and clears isAlive, so later PostTurn calls skip
        /// removal.
        /// </summary>
        public List<ZIEvent> DeleteObject()
        {
            var events = ZGpEventFactory.ConstructDestroyEvent(this, 0.0f);
            isAlive = false;
            Dispose();
            return events;
        }
    }
}
