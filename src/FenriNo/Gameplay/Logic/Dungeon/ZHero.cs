/*
 * The hero as a turn-taking room object, with fixed hero initiative values for the turn and
 * post-turn steps. Init places it and attaches its transform, health, attack, movement,
 * path-search, field-of-view and danger-zone modules. Turn gathers the rotate, attack, move,
 * portal and room-change events of one swipe into a list and adds them to the turn context. A room
 * change also writes the new room into the context for the rest of the turn. PostTurn reports
 * danger cells while the hero lives, and Destroy ends the hero without looking at its health.
 */
using System.Collections.Generic;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module.Utility;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Core;
using FenriNo.Settings.Hero;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    /// <summary>
    /// The player's hero. Each swipe it turns to the swipe's direction and then hits what stands
    /// ahead, steps onto the cell ahead or reports that it cannot move. It passes to the next room
    /// through an open exit gate or a portal.
    /// </summary>
    public class ZHero : ZRoomObject, ZITurnable
    {
        private ZDungeon _dungeon;
        private ZHeroSettings _heroSettings;

        public int turnInitiative
        {
            get { return ZTurnInitiativeValue.heroInitiative; }
        }

        public int postTurnInitiative
        {
            get { return ZPostTurnInitiativeValue.heroInitiative; }
        }

        public bool isAlive
        {
            get
            {
                // A hero without a health module counts as dead.
                var health = GetComponent<ZHealthModule>();
                return health != null && health.currentHp > 0;
            }
        }

        public ZRoom currentRoom
        {
            // This reads the transform module's cell, so it needs Init to have run and the hero to
            // stand on a cell.
            get { return transform.currentCell.room; }
        }

        public int currentRoomIndex
        {
            get { return currentRoom.index; }
        }

        public int fieldOfViewDistance
        {
            get { return _heroSettings.fieldOfView.value; }
        }

        /// <summary>
        /// Places the hero on the first room's start position (or, without one, on its first free
        /// floor cell) facing up.
        /// </summary>
        public void Init(ZDungeon dungeon, ZHeroSettings heroSettings)
        {
            _dungeon = dungeon;
            _heroSettings = heroSettings;

            ZRoom room = dungeon.firstRoom;
            // A start position that maps to no cell also falls back to the free-cell scan.
            ZRoomCellBase startCell = room.startPosition != null ? room.GetCellByPosition(room.startPosition) : null;
            if (startCell == null)
            {
                startCell = FindFreeFloorCell(room);
            }

            // The base Init runs before the modules are added. startCell can still be null here
            // when the first room has no free floor cell.
            Init(heroSettings, startCell);

            AddModule(new ZTransformModule(startCell, ZDirection.Up));
            AddModule(new ZHealthModule(heroSettings.health.value));
            AddModule(new ZAttackableAreaModule(ZAttackType.Straight));
            AddModule(new ZAttackModule(heroSettings.attack.value, ZAttackModuleUtility.GetMonstersAttackableTargets()));
            AddModule(new ZMovableAreaModule(ZMoveType.OrtogonalEveryCell));
            AddModule(new ZSearchPathModuleHero());
            AddModule(new ZFieldOfViewModule());
            AddModule(new ZDangerZoneModule());

            // The hero is added to the cell last, after every module is attached.
            startCell.AddRoomObject(this);
        }

        public void Turn(ref ZTurnContext turnContext)
        {
            var gpEvents = new List<ZIEvent>();
            // With no swipe direction, the hero keeps its facing and acts on the cell ahead.
            ZDirection direction = turnContext.GetDirection() ?? transform.rotation;

            // A rotate event is added only when the facing actually changes.
            if (transform.rotation != direction)
            {
                gpEvents.Add(transform.Rotate(direction));
            }

            ZRoom fromRoom = currentRoom;
            // The path module finds the target for the new facing; the target may lie in another
            // room or be null.
            ZRoomCellBase targetCell = GetComponent<ZSearchPathModuleHero>().FindTargetCell(direction);

            // The hero attacks only a target in its own room that the attack module accepts from
            // the hero's cell. A cell in another room is never attacked, only stepped into.
            if (targetCell != null && targetCell.room == fromRoom &&
                GetComponent<ZAttackModule>().IsAttackableCell(targetCell, transform.currentCell))
            {
                gpEvents.AddRange(GetComponent<ZAttackModule>().Atack(targetCell));
            }
            else if (CanStepTo(targetCell))
            {
                gpEvents.Add(transform.Move(targetCell));

                // A step across rooms reports a room change. A portal is used only when the step
                // stays in the same room.
                if (targetCell.room != fromRoom)
                {
                    gpEvents.AddRange(GetRoomChangedEvents(fromRoom, ref turnContext));
                }
                else if (targetCell.GetRoomObjects().Exists(x => x is ZPortal))
                {
                    gpEvents.AddRange(UsePortal(ref turnContext));
                }
            }
            else
            {
                // A missing or blocked target gives a cannot-move event, so every turn adds at
                // least one event.
                gpEvents.Add(new ZGpEventHeroCannotMove
                {
                    objectId = id,
                    roomIndex = currentRoomIndex,
                    objectType = settings.GetType().FullName
                });
            }

            // All events of the turn reach the context at once and in order: the rotation first,
            // then the action.
            turnContext.AddGpEvents(gpEvents);
        }

        /// <summary>
        /// Reports the cells around the hero that the room's active objects attack.
        /// </summary>
        public void PostTurn(ref ZTurnContext turnContext)
        {
            // A dead hero reports no danger cells.
            if (isAlive)
            {
                turnContext.AddGpEvents(GetComponent<ZDangerZoneModule>().GetDangerousCellsEvent());
            }
        }

        /// <summary>
        /// Destroys the hero at once, whatever its health, as when the player leaves the run.
        /// </summary>
        public List<ZIEvent> Destroy()
        {
            // Hp 0 makes the factory always return the destroy event. It is built before Dispose
            // because the factory reads the hero's current cell and room.
            var result = ZGpEventFactory.ConstructDestroyEvent(this, 0);
            Dispose();
            return result;
        }

        /// <summary>
        /// Floor cells take the hero when everything on them is a trap, a portal or an exit. A gate
        /// takes it only while open.
        /// </summary>
        private bool CanStepTo(ZRoomCellBase targetCell)
        {
            bool result = false;
            // The gate cast runs only when targetCell is a gate; a null target is neither a floor
            // nor a gate, so it gives false.
            if (targetCell is ZRoomCellFloor || (targetCell is ZRoomCellGate && !((ZRoomCellGate)targetCell).isClosed))
            {
                var moveTargets = ZMoveModuleUtility.GetHeroMoveTargets();
                // The hero itself on the cell does not block it. Any object whose type is not in
                // the hero's move-target list does.
                result = targetCell.GetRoomObjects().TrueForAll(x => x == this || moveTargets.Contains(x.GetType()));
            }

            return result;
        }

        private List<ZIEvent> UsePortal(ref ZTurnContext turnContext)
        {
            var result = new List<ZIEvent>();
            ZRoom fromRoom = currentRoom;
            // Uses the room the dungeon gives after this one and enters at its start position, or
            // else at its first free floor cell.
            ZRoom nextRoom = _dungeon.GetNextRoom(fromRoom.index);
            ZRoomCellBase targetCell = nextRoom.startPosition != null ? nextRoom.GetCellByPosition(nextRoom.startPosition) : null;
            if (targetCell == null)
            {
                targetCell = FindFreeFloorCell(nextRoom);
            }

            // When the next room is the same room or has no place to stand, no event is made and
            // the hero stays on the portal cell.
            if (nextRoom != fromRoom && targetCell != null)
            {
                result.Add(transform.Move(targetCell));
                result.AddRange(GetRoomChangedEvents(fromRoom, ref turnContext));
            }

            return result;
        }

        /// <summary>
        /// Marks the turn as over for the old room, so its objects do not act on the hero again.
        /// </summary>
        private List<ZIEvent> GetRoomChangedEvents(ZRoom fromRoom, ref ZTurnContext turnContext)
        {
            // This is called after the move, so currentRoom already returns the new room.
            turnContext.SetValue(ZTurnContextKey.roomChanged, true);
            turnContext.SetValue(ZTurnContextKey.room, currentRoom);

            var objectType = settings.GetType().FullName;
            // The events go out in the order exited, transferred, entered. For a move from room 0
            // to room 1, that gives exited under 0, transferred from 0 to 1 under room 1, and
            // entered under 1.
            return new List<ZIEvent>
            {
                new ZGpEventHeroRoomExited { objectId = id, objectType = objectType, roomIndex = fromRoom.index },
                new ZGpEventHeroRoomTransfered
                {
                    objectId = id,
                    objectType = objectType,
                    roomIndex = currentRoomIndex,
                    fromRoomIndex = fromRoom.index,
                    toRoomIndex = currentRoomIndex
                },
                new ZGpEventHeroRoomEntered { objectId = id, objectType = objectType, roomIndex = currentRoomIndex }
            };
        }

        private ZRoomCellBase FindFreeFloorCell(ZRoom room)
        {
            // Scans with x outer and y inner, so among cells with equal x the lowest y wins. The
            // first floor cell with no objects at all is returned, or null if there is none.
            for (int x = 0; x <= room.maxPositionX; x++)
            {
                for (int y = 0; y <= room.maxPositionY; y++)
                {
                    var cell = room.GetCellByPosition(x, y);
                    if (cell is ZRoomCellFloor && cell.GetRoomObjects().Count == 0)
                    {
                        return cell;
                    }
                }
            }

            return null;
        }
    }
}
