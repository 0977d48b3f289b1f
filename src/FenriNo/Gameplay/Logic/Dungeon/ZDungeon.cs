/*
 * Holds a dungeon's rooms in order and builds them from settings in Init. Each room gets mode and
 * grade adjustments, plus entrances, exits or start positions according to the explore mode. As a
 * turnable, it does nothing during Turn. In PostTurn it publishes two events listing the ids of
 * objects in the hero's room that are outside, then inside, the hero's field of view. GetNextRoom
 * and GetPreviousRoom move through the rooms cyclically by index, and Dispose disposes every room.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Gameplay.Logic.Core;
using FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Ext.Gameplay.Dungeon.Room;
using FenriNo.Settings.Mode;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Dungeon
{
    public class ZDungeon : System.IDisposable, ZITurnable
    {
        public ZGameplayId id { get; private set; }
        public List<ZRoom> rooms
        {
            get
            {
                return _rooms;
            }
            set
            {
                _rooms = value;
            }
        }
        List<ZRoom> _rooms;
        private string _name;
        public ZHero hero { get; set; }

        /// <summary>
        /// Throws when there are no rooms.
        /// </summary>
        public ZRoom firstRoom
        {
            get
            {
                return _rooms[0];
            }
        }
        /// <summary>
        /// Each room is passed its position i in the settings list as its index. That index matches
        /// its slot in _rooms only if the list was empty before Init.
        /// </summary>
        public void Init(ZHero hero, ZDungeonSettings dungeonSettings, ZISettingsRepository roomSettingsRepository, ZGradeRoomObjectTableSettings gradesTable)
        {
            this.hero = hero;
            id = dungeonSettings.id;
            _name = dungeonSettings.name;
            var exploreModeSettings = dungeonSettings.exploreModeSettings;
            for (int i = 0; i < dungeonSettings.rooms.Count; i++)
            {
                var roomSettingIdValue = dungeonSettings.rooms[i].roomId.value;
                var roomSettings = roomSettingsRepository.Get(roomSettingIdValue).value as ZRoomSettings;
                // Mode adjustments are applied before grade adjustments.
                roomSettings = roomSettings.ApplyMode(dungeonSettings, exploreModeSettings).ApplyGrades(dungeonSettings, gradesTable);
                var room = new ZRoom();

                if (exploreModeSettings is ZExploreModeGateSettings)
                {
                    var gateExploreSettings = exploreModeSettings as ZExploreModeGateSettings;
                    // The first room gets an exit and the explore mode's first-room start position
                    // but no entrance. Later rooms get an entrance or exit only when the settings
                    // hold one under their index.
                    if (i == 0)
                    {
                        room.exit = gateExploreSettings.roomsExits[i];
                        room.startPosition = gateExploreSettings.firstRoomStartPosition;
                    }
                    else
                    {
                        if (gateExploreSettings.roomsEntrances.ContainsKey(i))
                        {
                            room.enterance = gateExploreSettings.roomsEntrances[i];
                        }
                        if (gateExploreSettings.roomsExits.ContainsKey(i))
                        {
                            room.exit = gateExploreSettings.roomsExits[i];
                        }
                    }
                }
                else if (exploreModeSettings is ZExploreModePortalSettings)
                {
                    var gateExploreSettings = exploreModeSettings as ZExploreModePortalSettings;
                    // Portal mode gives every room its own start position, taken by the same index
                    // i.
                    room.startPosition = gateExploreSettings.roomsStartPositions[i];
                }

                room.Init(roomSettings, exploreModeSettings, 0, this, i);
                AddRoom(room);
            }
        }

        /// <summary>
        /// The list exists from construction, so AddRoom works before Init.
        /// </summary>
        public ZDungeon()
        {
            _rooms = new System.Collections.Generic.List<ZRoom>();
        }

        /// <summary>
        /// Each room is disposed before the list is cleared. The dungeon can be refilled
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < _rooms.Count; i++)
            {
                _rooms[i].Dispose();
            }
            _rooms.Clear();
        }


        public int turnInitiative
        {
            get { return ZTurnInitiativeValue.dungeonInitiative; }
        }

        public int postTurnInitiative
        {
            get { return ZPostTurnInitiativeValue.dungeonInitiative; }
        }

        /// <summary>
        /// Always true, so the dungeon never drops out of turn processing on its own account.
        /// </summary>
        public bool isAlive
        {
            get { return true; }
        }

        /// <summary>
        /// Does nothing; all per-turn work happens in PostTurn.
        /// </summary>
        public void Turn(ref ZTurnContext turnContext)
        {
        }


        public void PostTurn(ref ZTurnContext turnContext)
        {
            // The inactive-monsters event is added before the active-monsters event, which fixes
            // their order in the turn's event list.
            UpdateInactiveMonsters(ref turnContext);
            UpdateActiveMonsters(ref turnContext);
        }

        private void UpdateInactiveMonsters(ref ZTurnContext turnContext)
        {
            var inactiveMonstersEvent = new ZGpEventInactiveMonstersUpdated();
            inactiveMonstersEvent.inactiveMonstersId = GetInactiveMonsters();
            turnContext.GetGpEvents().Add(inactiveMonstersEvent);

        }

         private void UpdateActiveMonsters(ref ZTurnContext turnContext)
        {
            var activeMonstersEvent = new ZGpEventActiveMonstersUpdated();
            activeMonstersEvent.activeMonstersId = GetActiveMonsters();
            turnContext.GetGpEvents().Add(activeMonstersEvent);

        }

        /// <summary>
        /// Exact complement of GetActiveMonsters over the same room objects. Both require the hero
        /// to be in a room and to carry a ZFieldOfViewModule.
        /// </summary>
        private List<ZGameplayId> GetInactiveMonsters()
        {
            var result = new List<ZGameplayId>();
            var allMonsters = hero.currentRoom.FindObjectInRoom();
            foreach (var mon in allMonsters)
            {
                if (!hero.GetComponent<ZFieldOfViewModule>().IsInFieldOfView(mon))
                {
                    result.Add(mon.id);
                }
            }
            return result;
        }

        
         private List<ZGameplayId> GetActiveMonsters()
        {
            var result = new List<ZGameplayId>();
            var allMonsters = hero.currentRoom.FindObjectInRoom();
            foreach (var mon in allMonsters)
            {
                if (hero.GetComponent<ZFieldOfViewModule>().IsInFieldOfView(mon))
                {
                    result.Add(mon.id);
                }
            }
            return result;
        }



        public void PrintRoom()
        {
        }

        /// <summary>
        /// Wraps past the last room. Example: with 3 rooms, index 2 gives room 0. Returns null when
        /// there are no rooms.
        /// </summary>
        public ZRoom GetNextRoom(int currentIndex)
        {
            ZRoom room = null;
            if (_rooms != null && _rooms.Count > 0)
            {
                currentIndex = currentIndex + 1;
                int index = currentIndex % _rooms.Count;
                room = _rooms[index];
            }
            return room;
        }
        /// <summary>
        /// Wraps below zero. Example: with 3 rooms, index 0 gives (0+3-1)%3 = 2. With no rooms, the
        /// modulo by zero throws.
        /// </summary>
        public ZRoom GetPreviousRoom(int currentIndex)
        {
            var index = (currentIndex + _rooms.Count - 1) % _rooms.Count;
            return _rooms[index];
        }

        /// <summary>
        /// Goes through the rooms property, so it adds to whatever list the setter last assigned.
        /// </summary>
        public void AddRoom(ZRoom room)
        {
            rooms.Add(room);
        }
    }


}
