/*
 * Builds gameplay events about room objects. Every builder uses the same type test: ZHero first,
 * then ZMonsterBase, and anything else takes the third branch. Each built room-object event goes
 * through Fill, which sets the object id, the room index and objectType. Move and rotate return
 * one event, while damage and destroy return lists, and the destroy list is empty unless hp has
 * run out. The generation event is built from settings alone, since no room object is involved.
 */
using System.Collections.Generic;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Common.Events
{
    /// <summary>
    /// Builds the event of a room object's move, turn, damage or destruction, picking the hero,
    /// monster or obstacle kind of the event by the object. objectType is the full name of the
    /// object's settings type, which is what the listeners compare.
    /// </summary>
    public static class ZGpEventFactory
    {
        public static ZGpEventRoomObjectMoved ConstructMoveEvent(ZRoomObject roomObject, ZRoomCellBase targetCell)
        {
            ZGpEventRoomObjectMoved result;
            if (roomObject is ZHero)
            {
                result = new ZGpEventHeroMoved();
            }
            else if (roomObject is ZMonsterBase)
            {
                result = new ZGpEventMonsterMoved();
            }
            else
            {
                result = new ZGpEventObstacleMoved();
            }

            // The room index comes from the target cell, so a move into another room is reported
            // under the room it enters.
            Fill(result, roomObject, targetCell.room.index);
            // from is null when the object stands on no cell yet.
            result.from = roomObject.transform.currentCell != null ? roomObject.transform.positionInRoom.Clone() : null;
            result.to = targetCell.roomPosition.Clone();
            return result;
        }

        public static ZGpEventRoomObjectRotated ConstructRotateEvent(ZRoomObject roomObject, ZDirection rotationDirection)
        {
            ZGpEventRoomObjectRotated result;
            if (roomObject is ZHero)
            {
                result = new ZGpEventHeroRotated();
            }
            else if (roomObject is ZMonsterBase)
            {
                result = new ZGpEventMonsterRotated();
            }
            else
            {
                // Objects that are neither heroes nor monsters get the base rotated event, not an
                // obstacle subtype as in the other builders.
                result = new ZGpEventRoomObjectRotated();
            }

            // The object must stand on a cell, because its room is read from the current cell.
            Fill(result, roomObject, roomObject.transform.currentCell.room.index);
            result.from = roomObject.transform.rotation;
            result.to = rotationDirection;
            return result;
        }

        /// <summary>
        /// sender is the attacking room object, if any.
        /// </summary>
        public static List<ZIEvent> ConstructDamageEvent(ZRoomObject roomObject, int damage, object sender)
        {
            ZGpEventRoomObjectDamageGot result;
            if (roomObject is ZHero)
            {
                result = new ZGpEventHeroDamageGot();
            }
            else if (roomObject is ZMonsterBase)
            {
                result = new ZGpEventMonsterDamageGot();
            }
            else
            {
                result = new ZGpEventObstacleDamageGot();
            }

            Fill(result, roomObject, roomObject.transform.currentCell.room.index);
            result.damage = damage;
            // A sender that is not a room object, or a null sender, leaves the attacker id and
            // position null.
            var attacker = sender as ZRoomObject;
            result.attackerId = attacker != null ? attacker.id : null;
            result.attackerPosition = attacker != null ? attacker.transform.positionInRoom.Clone() : null;
            result.targetPosition = roomObject.transform.positionInRoom.Clone();
            return new List<ZIEvent> { result };
        }

        /// <summary>
        /// Empty while currentHp is above zero.
        /// </summary>
        public static List<ZIEvent> ConstructDestroyEvent(ZRoomObject roomObject, float currentHp)
        {
            var result = new List<ZIEvent>();
            // Hp of 0 or -3 gives one destroy event, and hp 0.5 gives an empty list.
            if (currentHp <= 0)
            {
                ZGpEventRoomObjectDestroyed destroyed;
                if (roomObject is ZHero)
                {
                    destroyed = new ZGpEventHeroDestroyed();
                }
                else if (roomObject is ZMonsterBase)
                {
                    destroyed = new ZGpEventMonsterDestroyed();
                }
                else
                {
                    destroyed = new ZGpEventObstacleDestroyed();
                }

                Fill(destroyed, roomObject, roomObject.transform.currentCell.room.index);
                result.Add(destroyed);
            }

            return result;
        }

        /// <summary>
        /// A room object made during the run from settings, by the object with creatorId.
        /// </summary>
        public static ZIEvent ConstructGenerationEvent(ZRoomObjectBaseSettings settings, int roomIndex, ZGameplayId creatorId)
        {
            // objectType is the full name of the settings type, the same value Fill uses for
            // objects that have settings.
            return new ZGpEventRoomObjectGenerated
            {
                objectId = settings.id,
                objectType = settings.GetType().FullName,
                roomIndex = roomIndex,
                creatorId = creatorId,
                settings = settings
            };
        }

        private static void Fill(ZGpEventRoomObject gpEvent, ZRoomObject roomObject, int roomIndex)
        {
            gpEvent.objectId = roomObject.id;
            gpEvent.roomIndex = roomIndex;
            // Objects without settings fall back to the full name of their own runtime type.
            gpEvent.objectType = roomObject.settings != null ? roomObject.settings.GetType().FullName : roomObject.GetType().FullName;
        }
    }
}
