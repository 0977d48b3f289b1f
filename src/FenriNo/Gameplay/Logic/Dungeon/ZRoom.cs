/*
 * Builds a room's cell grid from its settings, places the configured objects into those cells and
 * keeps track of the gate cells on the room's border. Init must run before any lookup, because it
 * sizes the grid, fills the gate list and creates the trigger that watches objects being
 * destroyed. Room objects report their own destruction through RoomObjectDestroied, which raises
 * roomObjectDestroyed. As a turnable the room does nothing in Turn. In PostTurn, once the trigger
 * has fired, it opens gates or spawns a portal, chest or exit, depending on explore mode, room
 * position and gameplay mode. It then appends the resulting events to the turn context and resets
 * the trigger.
 */
using System;
using System.Collections.Generic;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Session;
using FenriNo.Skeleton.Events;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Mode;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    /// <summary>
    /// A turnable whose initiative values are fixed in Init and which reacts only in the post-turn
    /// phase.
    /// </summary>
    public class ZRoom : ZITurnable, IDisposable
    {
        #region Methods: Public
        public ZRoom()
        {
            // The list is created here rather than in Init, so the gates getter is never null,
            // even before Init has run.
            _gates = new List<ZRoomCellGate>();
        }
        #endregion
        public event Action<ZRoomObject> roomObjectDestroyed;
        //ZITurnable
        public int turnInitiative
        {
            get;
            private set;
        }

        public int postTurnInitiative
        {
            get;
            private set;
        }

        public bool isAlive
        {
            // The room never leaves the turn order as dead.
            get { return true; }
        }

        public ZVector3 startPosition { get; set; }
        public bool isRoomPassed
        {
            get
            {
                // This reads the trigger, which is only created at the end of Init, so it is valid
                // only after Init.
                return _openRoomGatesTrigger.isTriggered;
            }
        }
        public bool isExitClosed
        {
            get
            {
                ZRoomCellGate exitCell = GetExitCell();
                return exitCell.isClosed;
            }
        }

        public bool isEnterClosed
        {
            get
            {
                ZRoomCellGate exitCell = GetEnteranceCell();
                return exitCell.isClosed;
            }
        }

        public int maxPositionX
        {
            get { return _maxPositionX; }
        }

        private ZRoomCellBase[,] _cellsMassive;
        /// <summary>
        /// Starting at -1 lets a cell at coordinate 0 raise the maximum. With no cells both stay
        /// -1, the grid becomes 0 by 0, and every position lookup returns null.
        /// </summary>
        private int _maxPositionX = -1;
        private int _maxPositionY = -1;

        public List<ZRoomCellGate> gates
        {
            get { return _gates; }
        }

        private List<ZRoomCellGate> _gates;
        private int _index;

        public int maxPositionY
        {
            get { return _maxPositionY; }
        }

        public int index
        {
            get { return _index; }
        }

        public ZDungeon dungeon { get; protected set; }

        private ZVector3 _size;
        protected ZRoomSettings _roomSettings;

        /// <summary>
        /// A null value means the room has no gate on that side, and the matching open and close
        /// methods then return an empty list.
        /// </summary>
        public ZBorderType? enterance;
        public ZBorderType? exit;

        #region Methods: Public
        /// <summary>
        /// Fills the room in a fixed order: settings and initiative first, then the subclass hook,
        /// grid sizing, cell creation, object placement and finally the destruction trigger.
        /// </summary>
        public void Init(ZRoomSettings roomSettings, ZIExploreModeSettings exploreModeSettings, int difficulty, ZDungeon dungeon, int roomIndex)
        {
            _index = roomIndex;
            _size = roomSettings.size;
            _roomSettings = roomSettings;
            _exploreModeSettings = exploreModeSettings;

            turnInitiative = ZTurnInitiativeValue.roomInitiative;
            postTurnInitiative = ZPostTurnInitiativeValue.roomInitiative;
            this.dungeon = dungeon;

            // DoInit runs before any cell exists, so an override sees the settings and the dungeon
            // but an empty grid.
            DoInit();

            // First pass: find the largest x and y used by any cell, so the array can be sized.
            for (int cellIt = 0; cellIt < roomSettings.cells.Count; cellIt++)
            {
                ZVector3 pos = roomSettings.cells[cellIt].positionInRoom;
                if (_maxPositionX < pos.x)
                {
                    _maxPositionX = pos.x;
                }

                if (_maxPositionY < pos.y)
                {
                    _maxPositionY = pos.y;
                }
            }

            // The array is sized by the largest coordinate plus one. For example, cells reaching x
            // 4 and y 2 give a 5 by 3 array, and positions that no cell occupies stay null.
            _cellsMassive = new ZRoomCellBase[maxPositionX + 1, maxPositionY + 1];
            for (int cellIt = 0; cellIt < roomSettings.cells.Count; cellIt++)
            {
                ZRoomCellBaseSettings cellSettings = roomSettings.cells[cellIt];
                // The cell factory picks the concrete cell type. Gate cells are then collected
                // through the as-cast below.
                ZRoomCellBase roomCell = ZRoomCellBase.Create(cellSettings, this);
                _cellsMassive[cellSettings.positionInRoom.x, cellSettings.positionInRoom.y] = roomCell;

                ZRoomCellGate gateCell = roomCell as ZRoomCellGate;
                if (gateCell != null)
                {
                    _gates.Add(gateCell);
                }
            }

            if (roomSettings.objects != null && roomSettings.objects.Count > 0)
            {
                for (int roomObjectsIt = 0; roomObjectsIt < roomSettings.objects.Count; roomObjectsIt++)
                {
                    int x = roomSettings.objects[roomObjectsIt].positionInRoom.x;
                    int y = roomSettings.objects[roomObjectsIt].positionInRoom.y;
                    // An object's position must lie inside the grid on an existing cell.
                    // ZRoomObject.Create also registers the object with that cell, so the returned
                    // reference is not kept here.
                    ZRoomCellBase cell = _cellsMassive[x, y];
                    ZRoomObject roomObject = ZRoomObject.Create(roomSettings.objects[roomObjectsIt], cell);
                }
            }

            // The trigger is created last, after every configured object has been placed.
            _openRoomGatesTrigger = new ZGpTriggerRoomObjectsDestroyed(this);
        }

        // Provides possibility to iterate through all objects in the room
        public IEnumerable<ZRoomObject> FindObjectInRoom()
        {
            // A lazy iterator that walks x in the outer loop and y in the inner one. Each
            // enumeration rescans the current grid.
            for (int rowIt = 0; rowIt < _cellsMassive.GetLength(0); ++rowIt)
            {
                for (int columnIt = 0; columnIt < _cellsMassive.GetLength(1); ++columnIt)
                {
                    // This is not an row.column. It is a function
                    List<ZRoomObject> roomObjects = GetRoomObjectsByPosition(rowIt, columnIt);
                    if (roomObjects != null && roomObjects.Count > 0)
                    {
                        foreach (ZRoomObject roomObject in roomObjects)
                        {
                            yield return roomObject;
                        }
                    }
                }
            }
        }

        public void RoomObjectDestroied(ZRoomObject roomObject)
        {
            if (roomObjectDestroyed != null)
            {
                roomObjectDestroyed(roomObject);
            }
        }

        /// <summary>
        /// Scans every gate, so if two gates share a border type the last one wins. Returns null
        /// when none matches.
        /// </summary>
        public ZRoomCellGate GetGateCell(ZBorderType borderType)
        {
            ZRoomCellGate gate = null;
            foreach (ZRoomCellGate gateTmp in _gates)
            {
                if (gateTmp.borderType == borderType)
                {
                    gate = gateTmp;
                }
            }

            return gate;
        }

        public ZRoomCellGate GetEnteranceCell()
        {
            ZRoomCellGate gateCell = null;
            if (enterance != null)
            {
                gateCell = GetGateCell(enterance.Value);
            }

            return gateCell;
        }

        public ZRoomCellGate GetExitCell()
        {
            ZRoomCellGate gateCell = null;
            if (exit != null)
            {
                return GetGateCell(exit.Value);
            }

            return gateCell;
        }

        /// <summary>
        /// Opens the entrance first, then the exit. Each step can cascade into the neighbouring
        /// room, and all events are merged into one list.
        /// </summary>
        public List<Skeleton.Events.ZIEvent> OpenRoomGates()
        {
            List<Skeleton.Events.ZIEvent> gpEvents = new List<Skeleton.Events.ZIEvent>();
            gpEvents.AddRange(OpenRoomEnter());
            gpEvents.AddRange(OpenRoomExit());

            return gpEvents;
        }

        public List<Skeleton.Events.ZIEvent> OpenRoomExit()
        {
            List<Skeleton.Events.ZIEvent> gpEvents = new List<Skeleton.Events.ZIEvent>();
            if (exit != null)
            {
                // The list returned by the gate replaces the empty default.
                gpEvents = OpenRoomGate((ZBorderType)exit);
                // The next room's entrance is opened as well, so the passage is open from both
                // sides. That call can come back into this room's OpenRoomExit only while
                // isExitClosed is still true, so the back-and-forth ends once the gate reports
                // open.
                ZRoom nextRoom = dungeon.GetNextRoom(index);
                if (nextRoom != null && nextRoom.isEnterClosed == true)
                {
                    gpEvents.AddRange(nextRoom.OpenRoomEnter());
                }
            }

            return gpEvents;
        }

        public List<Skeleton.Events.ZIEvent> OpenRoomEnter()
        {
            List<Skeleton.Events.ZIEvent> gpEvents = new List<Skeleton.Events.ZIEvent>();
            if (enterance != null)
            {
                gpEvents = OpenRoomGate((ZBorderType)enterance);
                // This mirrors OpenRoomExit: the previous room's exit is opened under the same
                // isExitClosed guard.
                ZRoom previousRoom = dungeon.GetPreviousRoom(index);
                if (previousRoom != null && previousRoom.isExitClosed == true)
                {
                    gpEvents.AddRange(previousRoom.OpenRoomExit());
                }
            }

            return gpEvents;
        }

        /// <summary>
        /// Returns whatever events the gate cell produces for opening.
        /// </summary>
        public List<Skeleton.Events.ZIEvent> OpenRoomGate(ZBorderType borderType)
        {
            ZRoomCellGate gateCell = GetGateCell(borderType);
            List<Skeleton.Events.ZIEvent> openRoomEvents = gateCell.OpenGate();
            return openRoomEvents;
        }


        /// <summary>
        /// Unlike opening, closing only touches this room's own gates and never the neighbours'.
        /// </summary>
        public List<Skeleton.Events.ZIEvent> CloseRoomGates()
        {
            List<Skeleton.Events.ZIEvent> gpEvents = new List<Skeleton.Events.ZIEvent>();
            gpEvents.AddRange(CloseRoomEnter());
            gpEvents.AddRange(CloseRoomExit());

            return gpEvents;
        }

        public List<Skeleton.Events.ZIEvent> CloseRoomEnter()
        {
            List<Skeleton.Events.ZIEvent> gpEvents = new List<Skeleton.Events.ZIEvent>();
            if (enterance != null)
            {
                gpEvents = CloseRoomGate((ZBorderType)enterance);
            }

            return gpEvents;
        }

        public List<Skeleton.Events.ZIEvent> CloseRoomExit()
        {
            List<Skeleton.Events.ZIEvent> gpEvents = new List<Skeleton.Events.ZIEvent>();
            if (exit != null)
            {
                gpEvents = CloseRoomGate((ZBorderType)exit);
            }

            return gpEvents;
        }

        public List<Skeleton.Events.ZIEvent> CloseRoomGate(ZBorderType borderType)
        {
            ZRoomCellGate gateCell = GetGateCell(borderType);
            List<Skeleton.Events.ZIEvent> openRoomEvents = gateCell.CloseGate();
            return openRoomEvents;
        }

        public ZRoomObject GetRoomObjectById(ZGameplayId id)
        {
            ZRoomObject roomObject = null;

            #region Iterator
            // Scans every object without stopping early, so if an id repeats the last match is
            // returned. Returns null if none matches.
            foreach (ZRoomObject roomObjectTmp in FindObjectInRoom())
            {
                if (roomObjectTmp.id == id)
                {
                    roomObject = roomObjectTmp;
                }
            }
            #endregion

            return roomObject;
        }

        public List<ZRoomObject> GetRoomObjectsByPosition(int x, int y)
        {
            return GetRoomObjectsByPosition(new ZVector3(x, y, 0));
        }

        public List<ZRoomObject> GetRoomObjectsByPosition(ZVector3 position)
        {
            // Null means there is no cell at the position, which is not the same as a cell that
            // returns an empty list.
            List<ZRoomObject> objectsInRoom = null;
            ZRoomCellBase cell = GetCellByPosition(position);
            if (cell != null)
            {
                objectsInRoom = cell.GetRoomObjects();
            }

            return objectsInRoom;
        }

        public ZRoomCellBase GetCellByPosition(int x, int y)
        {
            ZRoomCellBase result = null;
            // The bounds check lets callers ask for positions off the grid, such as neighbours of
            // edge cells, and get null back. Holes inside the grid also give null.
            if (x <= maxPositionX &&
                y <= maxPositionY &&
                x > -1 &&
                y > -1)
            {
                result = _cellsMassive[x, y];
            }

            return result;
        }

        public ZRoomCellBase GetCellByPosition(ZVector3 position)
        {
            return GetCellByPosition(position.x, position.y);
        }

        /// <summary>
        /// Rows are printed from the highest y down, so y grows upward on screen. "g" marks the
        /// hero's cell, "-" an empty floor cell, "+" an empty cell of another type and "." a
        /// position with no cell. It needs dungeon.hero to be set.
        /// </summary>
        public override string ToString()
        {
            string val = string.Format("Room index: {0} \n", index.ToString());
            int xMax = _cellsMassive.GetLength(0);
            int yMax = _cellsMassive.GetLength(1);

            for (int y = yMax - 1; y > -1; --y)
            {
                for (int x = 0; x < xMax; ++x)
                {
                    ZRoomCellBase cell = _cellsMassive[x, y];
                    if (cell != null)
                    {
                        ZVector3 heroCell = dungeon.hero.transform.positionInRoom;
                        if (heroCell.x == x && heroCell.y == y)
                        {
                            val += "g\t";
                        }
                        else
                        {
                            ZVector3 cellPosinRoom = cell.roomPosition;
                            // Cells whose object lookup is not null add no symbol.
                            if (GetRoomObjectsByPosition(cellPosinRoom) == null)
                            {
                                if (cell is ZRoomCellFloor)
                                {
                                    val += "-\t";
                                }
                                else
                                {
                                    val += "+\t";
                                }
                            }
                        }
                    }
                    else
                    {
                        val += ".\t";
                    }
                }
                val += "\n";
            }

            return val;
        }

        public void Dispose()
        {

        }
        #endregion

        private ZIExploreModeSettings _exploreModeSettings;

        private ZGpTriggerRoomObjectsDestroyed _openRoomGatesTrigger;

        public void Turn(ref ZTurnContext turnContext) { }
        public void PostTurn(ref ZTurnContext turnContext)
        {
            // Nothing happens in this post-turn unless enough objects have been destroyed for the
            // trigger to fire.
            if (_openRoomGatesTrigger.isTriggered)
            {
                // In gate mode, clearing the room opens both of its gates and those of its
                // neighbours.
                if (_exploreModeSettings is ZExploreModeGateSettings)
                {
                    turnContext.GetGpEvents().AddRange(OpenRoomGates());
                }
                else if (_exploreModeSettings is ZExploreModePortalSettings)
                {
                    // In portal mode every room except the last one gets a portal. The last room
                    // is handled below instead.
                    if (index != dungeon.rooms.Count - 1)
                    {
                        // New objects appear in the cell where the most recently destroyed object
                        // stood.
                        var cell = GetCellByPosition(_openRoomGatesTrigger.lastDestroyedObjectPosition);
                        var portalSettings = new ZPortalSettings()
                        {
                            positionInRoom = cell.roomPosition
                        };

                        // Create already adds the portal to the cell. The event carries the
                        // settings and their full type name so listeners can reproduce it.
                        var roomObject = ZRoomObject.Create(portalSettings, cell);

                        turnContext.GetGpEvents().Add(
                            new ZGpEventRoomObjectGenerated()
                            {
                                roomIndex = _index,
                                settings = portalSettings,
                                objectType = portalSettings.GetType().FullName
                            });
                    }
                }

                // This runs for the last room whatever the explore mode, after the branches above.
                if (index == dungeon.rooms.Count - 1)
                {
                    var cell = GetCellByPosition(_openRoomGatesTrigger.lastDestroyedObjectPosition);
                    ZRoomObjectBaseSettings newSettings = null;
                    switch (turnContext.GetValue<FennoDorSession>(ZTurnContextKey.session).gameplayModeType)
                    {
                        case ZGameplayModeType.Raide:
                        case ZGameplayModeType.Revenge:
                        case ZGameplayModeType.Retrive:
                        case ZGameplayModeType.Test:
                        case ZGameplayModeType.Pve:
                        case ZGameplayModeType.Tutorial:
                            // The combat-style modes get a chest with one point of health at the
                            // spot.
                            newSettings = new ZObstacleChestSettings()
                            {
                                positionInRoom = cell.roomPosition
                            };

                            (newSettings as ZObstacleChestSettings).components.Add(new ZHealthComponentSettings()
                            {
                                baseValue = 1
                            });
                            break;
                        case ZGameplayModeType.Explore:
                        case ZGameplayModeType.Escape:
                        {
                            bool hasExit = false;
                            // An exit is only spawned if the room does not already hold one, so a
                            // single exit is kept.
                            foreach (ZRoomObject obj in FindObjectInRoom())
                            {
                                if (obj is ZObstacleExit)
                                {
                                    hasExit = true;
                                    break;
                                }
                            }

                            if (!hasExit)
                            {
                                newSettings = new ZObstacleExitSettings()
                                {
                                    positionInRoom = cell.roomPosition
                                };
                            }
                        }
                            break;
                    }

                    // Gameplay modes not listed above, and rooms that already have an exit, leave
                    // newSettings null, so nothing is spawned.
                    if (newSettings != null)
                    {
                        var roomObject = ZRoomObject.Create(newSettings, cell);

                        turnContext.GetGpEvents().Add(
                            new ZGpEventRoomObjectGenerated()
                            {
                                roomIndex = _index,
                                settings = newSettings
                            });
                    }
                }
                // The reset sits inside the triggered branch, so it only happens after the
                // reaction has been handled.
                _openRoomGatesTrigger.Reset();
            }
        }

        /// <summary>
        /// A hook for subclasses, called from Init before the grid is built.
        /// </summary>
        protected virtual void DoInit()
        {
        }
    }
}
