/*
 * Fires once every monster counted in a room has been destroyed. Reset counts the ZMonsterBase
 * objects the room holds at that moment and subscribes to the room's destroy event. Each destroyed
 * monster lowers the count and records its position; when the count reaches zero, isTriggered is
 * set and triggered is raised. Monsters added after Reset are not counted.
 */
using System;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.Logic.Core
{
    public class ZGpTriggerRoomObjectsDestroyed : ZIGpTrigger
    {
        public event Action<ZIGpTrigger> triggered;
        public bool isTriggered { get; protected set; }
        public ZVector3 lastDestroyedObjectPosition { get; private set; }
        
        private int _roomObjectsNumber;
        private ZRoom _room;

        public ZGpTriggerRoomObjectsDestroyed(ZRoom room)
        {
            isTriggered = false;
            _room = room;
            Reset();
        }
        
        public void Reset()
        {
            isTriggered = false;
            _roomObjectsNumber = 0;

            if (_room != null)
            {
                // Unsubscribes before subscribing again, so calling Reset twice does not attach
                // the handler twice and count each destruction twice.
                _room.roomObjectDestroyed -= OnRoomObjectIsDestroyed;
            }

            var objects = _room.FindObjectInRoom();
            
            foreach (var roomObject in objects)
            {
                if (roomObject is ZMonsterBase)
                {
                    _roomObjectsNumber++;
                }
            }
            
            if (_room != null)
            {
                _room.roomObjectDestroyed += OnRoomObjectIsDestroyed;
            }

        }
        
        private void OnRoomObjectIsDestroyed(ZRoomObject roomObject)
        {
            if (roomObject is ZMonsterBase)
            {
                _roomObjectsNumber--;
                lastDestroyedObjectPosition = roomObject.transform.positionInRoom;
                // Example: three monsters at Reset give a count of 3, and the third destruction
                // brings it to 0 and fires. Only the step from 1 to 0 fires, so a count of zero at
                // Reset never fires.
                if (_roomObjectsNumber == 0)
                {
                    isTriggered = true;
                    if (triggered != null)
                    {
                        triggered(this);
                    }
                }
            }
        }
    }
}
