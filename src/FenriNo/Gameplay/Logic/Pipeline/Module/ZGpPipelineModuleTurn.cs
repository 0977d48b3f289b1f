/*
 * Runs one game turn for each swipe and ends the hero on a game interrupt. For a swipe, it builds
 * a fresh turn context that holds the direction, an empty event list, the session, the hero, the
 * dungeon and the hero's current room. It then gives each turnable object a Turn call, then a
 * PostTurn call. Each phase has its own initiative order, and both phases share a gate that stops
 * further calls once a stopping event or flag has appeared. Events gathered in the turn context
 * reach the pipeline's handle context only after both phases finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Gameplay.Logic.Pipeline.Core;
using FenriNo.Gameplay.Logic.Pipeline.Ext;
using FenriNo.Gameplay.Logic.Session;
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Pipeline.Module
{
    public class ZGpPipelineModuleTurn :
        ZGpPipelineModule,
        ZIGpPipelineHandler<ZGpCmdGameInterrupt>,
        ZIGpPipelineHandler<ZGpCmdSwipe>
    {
        #region Implementation of ZIGpPipelineHandler<in ZGpCmdGameInterrupt>

        [ZGpAttPipelinePriority(value = 3)]
        public void Handle(ZGpCmdGameInterrupt command, Func<ZHandleContext> contextGetter)
        {
            // The hero comes from the handle context, and every event returned by Destroy is added
            // back to that same context.
            ZHero hero = contextGetter.Invoke().GetHero();
            contextGetter.Invoke().AddEvents(hero.Destroy().ToArray());
        }

        #endregion

        #region Implementation of ZIGpPipelineHandler<in ZGpCmdSwipe>

        [ZGpAttPipelinePriority(value = 3)]
        public void Handle(ZGpCmdSwipe message, Func<ZHandleContext> contextGetter)
        {
            FennoDorSession session = contextGetter.Invoke().GetSession();
            // The context is built fresh on every swipe, so no turn state carries over. The room
            // is taken once, from the hero's current room at the start of the swipe.
            ZTurnContext turnContext = new ZTurnContext();
            turnContext.SetValue(ZTurnContextKey.direction, message.direction);
            turnContext.SetValue(ZTurnContextKey.gpEvents, new List<ZIEvent>());
            turnContext.SetValue(ZTurnContextKey.hero, session.hero);
            turnContext.SetValue(ZTurnContextKey.session, session);
            turnContext.SetValue(ZTurnContextKey.dungeon, session.dungeon);
            turnContext.SetValue(ZTurnContextKey.room, session.hero.currentRoom);

            List<ZITurnable> turnableObjects = GetObjectsForTurn(turnContext);
            for (int index = 0; index < turnableObjects.Count; index++)
            {
                ZITurnable turnable = turnableObjects[index];
                // The gate is re-checked before each object. Any of these skips every object still
                // left in the list: a hero-cannot-move event, a destroyed chest, map or exit
                // obstacle, or a roomChanged flag set to true. The loop still runs to its end but
                // calls nothing.
                ZIEvent heroCannotMove = turnContext.GetGpEvents().FirstOrDefault(x => x is ZGpEventHeroCannotMove);
                bool isRoomChanged = turnContext.HasValue(ZTurnContextKey.roomChanged) && 
                                     turnContext.GetValue<bool>(ZTurnContextKey.roomChanged);

                if (!IsLastSwipe(turnContext) && heroCannotMove == null && !isRoomChanged && turnable != null &&
                    turnable.isAlive)
                {
                    turnable.Turn(ref turnContext);
                }
            }
            
            // The list is rebuilt after the turn phase and sorted by postTurnInitiative. It passes
            // through the same gate, so if the turn phase ended on a stopping condition, no
            // PostTurn runs at all.
            turnableObjects = GetObjectsForPostTurn(turnContext);
            for (int index = 0; index < turnableObjects.Count; index++)
            {
                ZITurnable turnable = turnableObjects[index];
                ZIEvent heroCannotMove = turnContext.GetGpEvents().FirstOrDefault(x => x is ZGpEventHeroCannotMove);
                bool isRoomChanged = turnContext.HasValue(ZTurnContextKey.roomChanged) && 
                                     turnContext.GetValue<bool>(ZTurnContextKey.roomChanged);
                if (!IsLastSwipe(turnContext) && heroCannotMove == null && !isRoomChanged && turnable != null &&
                    turnable.isAlive)
                {
                    turnable.PostTurn(ref turnContext);
                }
            }

            // Turnables only add events to the turn context's list. This line is the single point
            // where those events are handed to the pipeline.
            contextGetter.Invoke().AddEvents(turnContext.GetGpEvents().ToArray());
        }

        #endregion

        /// <summary>
        /// Room objects that implement ZITurnable come first, then the room itself, then the hero,
        /// then the dungeon. A null room, hero or dungeon is left out. The Contains check keeps the
        /// hero from being added twice when it is also one of the room's objects.
        /// </summary>
        private List<ZITurnable> GetTurnableObjects(ZTurnContext turnContext)
        {
            ZDungeon dungeon = turnContext.GetValue<ZDungeon>(ZTurnContextKey.dungeon);
            ZRoom room = turnContext.GetValue<ZRoom>(ZTurnContextKey.room);
            ZHero hero = turnContext.GetHero();
            List<ZITurnable> turnableObjects = new List<ZITurnable>();
            if (room != null)
            {
                foreach (ZRoomObject roomObject in room.FindObjectInRoom())
                {
                    if (roomObject is ZITurnable objectTurn)
                    {
                        turnableObjects.Add(objectTurn);
                    }
                }

                turnableObjects.Add(room);
            }

            if (hero != null && !turnableObjects.Contains(hero))
            {
                turnableObjects.Add(hero);
            }

            if (dungeon != null)
            {
                turnableObjects.Add(dungeon);
            }

            return turnableObjects;
        }

        private List<ZITurnable> GetObjectsForTurn(ZTurnContext turnContext)
        {
            // OrderByDescending is a stable sort, so objects with equal initiative keep their
            // collection order: room objects, room, hero, dungeon.
            return new List<ZITurnable>(GetTurnableObjects(turnContext).OrderByDescending(x => x.turnInitiative));
        }

        private List<ZITurnable> GetObjectsForPostTurn(ZTurnContext turnContext)
        {
            return new List<ZITurnable>(GetTurnableObjects(turnContext).OrderByDescending(x => x.postTurnInitiative));
        }

        /// <summary>
        /// Returns true once the turn's events include an obstacle-destroyed event whose objectType
        /// string equals the full type name of the chest, map or exit obstacle settings.
        /// </summary>
        private bool IsLastSwipe(ZTurnContext turnContext)
        {
            ZGpEventObstacleDestroyed[] result = turnContext.GetGpEvents()
                .FindAll(x => x is ZGpEventObstacleDestroyed).Cast<ZGpEventObstacleDestroyed>().ToArray();

            return result.Any(x => x.objectType == typeof(ZObstacleChestSettings).FullName || 
                x.objectType == typeof(ZObstacleMapSettings).FullName||
                x.objectType == typeof(ZObstacleExitSettings).FullName);
        }
    }
}
