/*
 * Base type for everything that sits in a room cell. Create builds monsters, obstacles,
 * decorations and portals by dispatching on the settings type, then initialises the object and
 * registers it with its cell. Behaviour lives in a list of modules that callers attach and query
 * by type, and position and current cell come from the transform module. Dispose marks the object
 * inactive, tells the room so its roomObjectDestroyed event fires, and detaches the object from
 * its cell before the subclass hook runs. Extension helpers pick a single attack cell and choose a
 * facing toward a target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Gameplay.View.Ext;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    public abstract class ZRoomObject : IDisposable
    {
        /// <summary>
        /// Raised by RoomObjectMoved, which wraps the single move event in a list.
        /// </summary>
        public event Action<List<Skeleton.Events.ZIEvent>> roomObjectMoved;

        private ZRoomObjectBaseSettings _settings;
        private List<ZRoomObjectModuleBase> _modules = new List<ZRoomObjectModuleBase>();
        /// <summary>
        /// Objects start active. Dispose clears the flag.
        /// </summary>
        private bool _isActive = true;

        // ID
        public ZGameplayId id { get; protected set; }
        public bool isActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        public virtual ZTransformModule transform
        {
            // The module list is searched on every access. The result is null if no transform
            // module is attached.
            get { return GetComponent<ZTransformModule>(); }
        }

        public ZRoomObjectBaseSettings settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// Builds a room object from its settings and places it into the given cell.
        /// </summary>
        public static ZRoomObject Create(ZRoomObjectBaseSettings roomObjectSettings, ZRoomCellBase cell)
        {
            ZRoomObject roomObject = null;

            // The type checks run in this order, and the first one that matches decides which
            // factory builds the object.
            var obstacleSettings = roomObjectSettings as ZObstacleBaseSettings;
            if (obstacleSettings != null)
            {
                roomObject = ZObstacleBase.Create(obstacleSettings, cell);
            }
            else if (roomObjectSettings is ZMonsterBaseSettings)
            {
                roomObject = ZMonsterBase.Create(roomObjectSettings as ZMonsterBaseSettings, cell);
            }
            else if (roomObjectSettings is ZDecorationBaseSettings)
            {
                roomObject = ZDecorationBase.Create(roomObjectSettings as ZDecorationBaseSettings, cell);
            }
            else if (roomObjectSettings is ZPortalSettings)
            {
                roomObject = new ZPortal(cell);
            }

            if (roomObject != null)
            {
                // The shared Init runs after the subclass factory, and it sets the id and the
                // stored settings.
                roomObject.Init(roomObjectSettings, cell);
            }

            // The object is added to the cell here, which is why callers such as ZRoom.Init can
            // discard the return value.
            cell.AddRoomObject(roomObject);
            return roomObject;
        }

        protected virtual void Init(ZRoomObjectBaseSettings roomObjectSettings, ZRoomCellBase cell)
        {
            id = roomObjectSettings.id;
            _settings = roomObjectSettings;
        }

        public void Dispose()
        {
            // The object is deactivated first, so it already reports inactive when the destruction
            // handlers run.
            isActive = false;
            if (transform.currentCell != null)
            {
                // The room is notified before the object leaves the cell, so destruction listeners
                // still find it in place.
                transform.currentCell.room.RoomObjectDestroied(this);
                transform.currentCell.RemoveRoomObject(this);
            }
            DoDispose();
        }

        public void AddModule(ZRoomObjectModuleBase rooomObjectModule)
        {
            // The module is attached before it joins the list.
            rooomObjectModule.Attach(this);
            _modules.Add(rooomObjectModule);
        }

        public void RemoveModule(ZRoomObjectModuleBase rooomObjectModule)
        {
            rooomObjectModule.Detach(this);
            _modules.Remove(rooomObjectModule);
        }

        public void RoomObjectMoved(ZGpEventRoomObjectMoved moveEvent)
        {
            if (roomObjectMoved != null)
            {
                roomObjectMoved(new List<Skeleton.Events.ZIEvent>() { moveEvent });
            }
        }

        /// <summary>
        /// Because this uses an is-check, a module of a derived type also counts.
        /// </summary>
        public bool HasComponent<ComponentType>() where ComponentType : ZRoomObjectModuleBase
        {
            bool ret = false;
            foreach (ZRoomObjectModuleBase component in _modules)
            {
                if (component is ComponentType)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the first module assignable to the type, in the order modules were added, or
        /// null if there is none.
        /// </summary>
        public ComponentType GetComponent<ComponentType>() where ComponentType : ZRoomObjectModuleBase
        {
            ComponentType ret = null;

            foreach (ZRoomObjectModuleBase component in _modules)
            {
                if (component is ComponentType)
                {
                    ret = (ComponentType)component;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Does the same as RemoveModule, but removes the module from the list before detaching it.
        /// </summary>
        public void RemoveComponent(ZRoomObjectModuleBase component)
        {
            _modules.Remove(component);
            component.Detach(this);
        }

        /// <summary>
        /// Compares exact type names, so unlike HasComponent a derived module type does not count
        /// as the same. The whole list is always scanned.
        /// </summary>
        public bool ContainsSameTypeModule(ZRoomObjectModuleBase rooomObjectModule)
        {
            bool ret = false;
            string fn = rooomObjectModule.GetType().FullName;

            foreach (ZRoomObjectModuleBase module in _modules)
            {
                if (module.GetType().FullName == fn)
                {
                    ret = true;
                }
            }

            return ret;
        }

        protected virtual void DoDispose()
        {
        }

        /// <summary>
        /// Collects up to eight surrounding cells, going clockwise from the left neighbour with y
        /// growing upward. Positions off the grid or without a cell come back null from
        /// GetCellByPosition.
        /// </summary>
        protected List<ZRoomCellBase> GetNeighborCells()
        {
            List<ZRoomCellBase> listRet = new List<ZRoomCellBase>();
            var room = transform.currentCell.room;
            var roomPosition = transform.positionInRoom;

            listRet.AddIfNotNull(room.GetCellByPosition(roomPosition.x - 1, roomPosition.y));
            listRet.AddIfNotNull(room.GetCellByPosition(roomPosition.x - 1, roomPosition.y + 1));
            listRet.AddIfNotNull(room.GetCellByPosition(roomPosition.x, roomPosition.y + 1));
            listRet.AddIfNotNull(room.GetCellByPosition(roomPosition.x + 1, roomPosition.y + 1));
            listRet.AddIfNotNull(room.GetCellByPosition(roomPosition.x + 1, roomPosition.y));
            listRet.AddIfNotNull(room.GetCellByPosition(roomPosition.x + 1, roomPosition.y - 1));
            listRet.AddIfNotNull(room.GetCellByPosition(roomPosition.x, roomPosition.y - 1));
            listRet.AddIfNotNull(room.GetCellByPosition(roomPosition.x - 1, roomPosition.y - 1));

            return listRet;
        }

        /// <summary>
        /// Counts the neighbouring cells that hold at least one object. For example, two occupied
        /// cells beside an object on a corner give 2.
        /// </summary>
        protected int GetNumberOfOccupiedNeighborCells()
        {
            int checkNeighborCells = 0;

            foreach (ZRoomCellBase cell in GetNeighborCells())
            {
                if (IsPositionNotEmpty(cell))
                {
                    ++checkNeighborCells;
                }
            }

            return checkNeighborCells;
        }

        protected bool IsPositionNotEmpty(ZRoomCellBase cell)
        {
            bool retValue = false;

            // A null object list is treated the same as an empty one.
            List<ZRoomObject> roomObjectList = cell.GetRoomObjects();
            if (roomObjectList != null && roomObjectList.Count > 0)
            {
                retValue = true;
            }

            return retValue;
        }
    }

    public static class ZRoomObjectExt
    {
        public static ZRoomCellBase GetAttackCell(this ZRoomObject roomObject)
        {
            ZRoomCellBase cell = null;
            // This needs a ZAttackModule. A cell is returned only when exactly one attackable cell
            // exists, and zero or several give null.
            List<ZRoomCellBase> attackableCells = roomObject.GetComponent<ZAttackModule>().GetAttackableCells(false);
            if (attackableCells != null && attackableCells.Count == 1)
            {
                cell = attackableCells[0];
            }
            return cell;
        }


        /// <summary>
        /// Find the direction for target from object. Must by target in front of monster
        /// </summary>
        internal static ZDirection FindRotation(this ZRoomObject roomObject, ZVector3 targetCellPosition, ZVector3 heroCellPosition)
        {
            ZVector3 monsterPosition = roomObject.transform.positionInRoom;
            ZDirection direction = ZDirection.Up;
            // The raw direction from this object's cell to the target cell.
            ZDirection calculatedRotation = monsterPosition.FindRotation(targetCellPosition);
            if (roomObject.transform.rotation == calculatedRotation)
            {
                // The object must not already face the target.
                throw new Exception("Wrong convertion 'current rotation' to  'new rotation'.");
            }

            // When the enum values of the current and the calculated rotation differ by exactly 2,
            // a perpendicular direction is chosen from the hero's position instead of the
            // calculated one.
            if (Math.Abs((int)roomObject.transform.rotation - (int)calculatedRotation) == 2)
            {
                if (calculatedRotation == ZDirection.Left || calculatedRotation == ZDirection.Right)
                {
                    // For example, with a calculated Left and the hero's y below the monster's y,
                    // the result is Up.
                    if (heroCellPosition.y < monsterPosition.y)
                    {
                        direction = ZDirection.Up;
                    }
                    else
                    {
                        direction = ZDirection.Down;
                    }
                }
                else
                {
                    if (heroCellPosition.x < monsterPosition.x)
                    {
                        direction = ZDirection.Right;
                    }
                    else
                    {
                        direction = ZDirection.Left;
                    }
                }
            }
            else
            {
                // Any other difference takes the calculated direction directly.
                direction = calculatedRotation;
            }
            return direction;
        }
    }
}
