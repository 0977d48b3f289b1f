/*
 * Builds two-room dungeon settings in memory, stores them in a ZTestRepository installed in
 * ZSettingsManager, and starts a FennoDorSession on a fresh GameObject wired to two ZTestBus
 * instances. Commands go in through _commands, and every event the session publishes is appended
 * to the shared events list. Publish notes the list's length, publishes a command, steps frames
 * until the list grows or ten seconds pass, and returns only the new events. ZTestBus dispatches
 * synchronously by message type, and ZTestRepository serves settings from a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Logic.Session;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings.Hero;
using FenriNo.Settings.Mode;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using UnityEngine;

namespace FenriNo.Tests.Gameplay
{
    /// <summary>
    /// A two-room gate dungeon for the rule tests. Each room is 5 by 5: walls round a 3 by 3 floor,
    /// room 0 leaves by the top gate at (2,4), room 1 is entered by the bottom gate at (2,0). The
    /// hero starts at (2,1) of room 0, facing up. Dispose stops the session's thread.
    /// </summary>
    public class ZGpTestDungeon : IDisposable
    {
        /// <summary>
        /// Every event the session published, in order. It is filled through _events, which is
        /// constructed around this same list.
        /// </summary>
        public readonly List<ZIEvent> events = new List<ZIEvent>();
        public FennoDorSession session { get; private set; }

        /// <summary>
        /// Passed to the session's Init; commands the tests publish go to whatever handlers are
        /// registered on it.
        /// </summary>
        private readonly ZTestBus<ZICommandHandler<ZICommand>, ZICommand> _commands = new ZTestBus<ZICommandHandler<ZICommand>, ZICommand>();
        private readonly ZTestBus<ZIEventHandler<ZIEvent>, ZIEvent> _events;

        public ZGpTestDungeon(ZGameplayModeType mode, int heroHealth, ZRoomObjectBaseSettings[] room0Objects, ZRoomObjectBaseSettings[] room1Objects)
        {
            // Assigned here rather than in a field initializer because it needs the instance field
            // events, which an initializer cannot reference.
            _events = new ZTestBus<ZIEventHandler<ZIEvent>, ZIEvent>(events);

            // Room 0's gate is on the top border and room 1's on the bottom border, which matches
            // the exits and entrances given in the explore settings below.
            var rooms = new[] { CreateRoom("room_1", ZBorderType.Top, room0Objects), CreateRoom("room_2", ZBorderType.Bottom, room1Objects) };
            var dungeonSettings = new ZDungeonSettings
            {
                name = "test",
                starsSettings = new ZStarsSettings
                {
                    goldPercentages = { { -1, 0.1f } },
                    xp = { { -1, 1 } }
                },
                exploreModeSettings = new ZExploreModeGateSettings
                {
                    firstRoomStartPosition = new ZVector3(2, 1, 0),
                    roomsExits = { { 0, ZBorderType.Top } },
                    roomsEntrances = { { 1, ZBorderType.Bottom } }
                }
            };
            var grades = new ZGradeRoomObjectTableSettings();
            grades.items.Add(new ZGradeRoomObjectSettings { type = typeof(ZHeroSettings).FullName, grade = 1 });
            var repository = new ZTestRepository();
            // Each room is stored under its id and gets one exploration entry, added in room
            // order, so entry i belongs to room i. Every monster type found in a room is given
            // level 1 there and a grade table entry.
            foreach (var room in rooms)
            {
                repository.Add(room.id.value, room);
                var exploration = new ZRoomExplorationSettings { gold = 10, orbs = 1 };
                foreach (var monster in room.objects.OfType<ZMonsterBaseSettings>())
                {
                    exploration.monstersLevels[monster.GetType().FullName] = 1;
                    grades.items.Add(new ZGradeRoomObjectSettings { type = monster.GetType().FullName, grade = 1 });
                }
                dungeonSettings.rooms.Add(new ZRoomSettingsDescription { roomId = room.id });
                dungeonSettings.roomsExplorationSettings.Add(exploration);
            }
            // The grade table covers the hero and every monster type placed, stored under the key
            // ZSettingsKey computes for its type.
            repository.Add(FenriNo.AppLogic.Settings.Common.ZSettingsKey.For<ZGradeRoomObjectTableSettings>(), grades);

            // The manager is reset before the repository is installed, so the session reads these
            // settings and none loaded earlier.
            ZSettingsManager.instance.Reset();
            ZSettingsManager.instance.SetRepository(repository);

            var heroSettings = new ZHeroSettings();
            // Hero health comes from the constructor; the rule tests pass 1 to make a single hit
            // fatal and 6 otherwise.
            heroSettings.health.baseValue = heroHealth;
            Start(mode, dungeonSettings, heroSettings);
        }

        private void Start(ZGameplayModeType mode, ZDungeonSettings dungeonSettings, ZHeroSettings heroSettings)
        {
            var modeSettings = new ZGameplayModeSettings { type = mode, dungeonSettings = dungeonSettings };
            // These context entries are passed to the session together with the mode settings.
            modeSettings.context["pve_level_progress"] = "{}";
            modeSettings.context["pve_level_played"] = "1";

            // Resetting the loop before creating the session means the session's object starts on
            // a fresh loop.
            EngineLoop.Reset();
            EngineLoop.paced = false;
            session = new GameObject("session").AddComponent<FennoDorSession>();
            session.Init(_commands, _events, modeSettings, heroSettings, 0.5f, 0);
            // Waits for the session's start-up events. Without this wait, they could arrive during
            // the first Publish and be returned as that command's events.
            WaitForEvents(0);
        }

        public void Dispose()
        {
            session.Clear();
            EngineLoop.Reset();
        }

        /// <summary>
        /// Publishes one swipe and returns the events it raised.
        /// </summary>
        public List<ZIEvent> Swipe(ZDirection direction)
        {
            return Publish(new ZGpCmdSwipe { direction = direction });
        }

        /// <summary>
        /// The session works a command out on its own thread and publishes all its events in one
        /// frame, so the frames run until they come.
        /// </summary>
        public List<ZIEvent> Publish(ZICommand command)
        {
            // Marks where this command's events will begin; events already in the list are
            // excluded from the result.
            int from = events.Count;
            _commands.Publish(command);
            return WaitForEvents(from);
        }

        private List<ZIEvent> WaitForEvents(int from)
        {
            // A wall-clock limit of ten seconds. If no event arrives in time, the method returns
            // an empty list instead of throwing. It stops at the first growth of the list, which
            // is enough because the session publishes a command's events in one frame.
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (events.Count == from && DateTime.UtcNow < deadline)
            {
                EngineLoop.Step();
            }
            return events.Skip(from).ToList();
        }

        /// <summary>
        /// An object with 1 health and 1 attack, as the rooms' settings give them.
        /// </summary>
        public static T At<T>(int x, int y) where T : ZRoomObjectBaseSettings, new()
        {
            var settings = new T { positionInRoom = new ZVector3(x, y, 0) };
            settings.components.Add(new ZHealthComponentSettings { baseValue = 1 });
            settings.components.Add(new ZAttackComponentSettings { baseValue = 1 });
            return settings;
        }

        private static ZRoomSettings CreateRoom(string id, ZBorderType gate, ZRoomObjectBaseSettings[] objects)
        {
            // Builds the 25 cells of a 5 by 5 room. The gate test comes before the border test,
            // because a gate cell such as (2,4) also lies on the border and would otherwise become
            // a wall.
            var room = new ZRoomSettings { size = new ZVector3(5, 5, 0) };
            room.id.value = id;
            var gatePosition = gate == ZBorderType.Top ? new ZVector3(2, 4, 0) : new ZVector3(2, 0, 0);
            for (int x = 0; x < 5; x++)
            {
                for (int y = 0; y < 5; y++)
                {
                    var position = new ZVector3(x, y, 0);
                    ZRoomCellBaseSettings cell;
                    if (position == gatePosition)
                    {
                        cell = new ZRoomCellGateSettings { borderType = gate };
                    }
                    else if (x == 0 || y == 0 || x == 4 || y == 4)
                    {
                        cell = new ZRoomCellWallSettings();
                    }
                    else
                    {
                        cell = new ZRoomCellFloorSettings();
                    }
                    cell.positionInRoom = position;
                    room.cells.Add(cell);
                }
            }
            // The given object settings are added as they are, in order.
            room.objects.AddRange(objects);
            return room;
        }
    }

    /// <summary>
    /// Hands each message to the handlers registered for its type and keeps what was published.
    /// </summary>
    public class ZTestBus<THandler, TMessage> : ZIMessageDispatcher<THandler, TMessage> where TMessage : ZIMessage
    {
        /// <summary>
        /// Maps each registered message type to the wrappers that call its handlers.
        /// </summary>
        private readonly Dictionary<Type, List<Action<TMessage>>> _handlers = new Dictionary<Type, List<Action<TMessage>>>();
        /// <summary>
        /// Maps a handler object to its wrapper, so UnRegisterHandler can find the exact delegate
        /// to remove.
        /// </summary>
        private readonly Dictionary<object, Action<TMessage>> _actions = new Dictionary<object, Action<TMessage>>();
        private readonly List<TMessage> _published;

        public ZTestBus(List<TMessage> published = null)
        {
            // When a list is passed in, published messages are appended to it, which is how the
            // dungeon collects the session's events.
            _published = published ?? new List<TMessage>();
        }

        public void RegisterHandler<T>(ZIMessageHandler<T> handler) where T : TMessage
        {
            if (!_handlers.ContainsKey(typeof(T)))
            {
                _handlers[typeof(T)] = new List<Action<TMessage>>();
            }
            // The cast cannot fail, because Publish calls a wrapper only for messages that are
            // instances of the type it was registered under.
            Action<TMessage> action = x => handler.Handle((T)x);
            _actions[handler] = action;
            _handlers[typeof(T)].Add(action);
        }

        public void UnRegisterHandler<T>(ZIMessageHandler<T> handler) where T : TMessage
        {
            // Unregistering a handler or type that was never registered does nothing.
            if (_actions.ContainsKey(handler) && _handlers.ContainsKey(typeof(T)))
            {
                _handlers[typeof(T)].Remove(_actions[handler]);
            }
        }

        public void Publish(TMessage message)
        {
            // Messages are recorded before dispatch, so a message stays recorded even if a handler
            // throws. A message published from inside a handler is recorded and dispatched at
            // once, inside the outer call.
            _published.Add(message);
            // Matching uses IsInstanceOfType, so a handler registered for an interface or base
            // type receives every derived message. The ToList copy lets handlers register new
            // types during dispatch.
            foreach (var pair in _handlers.Where(x => x.Key.IsInstanceOfType(message)).ToList())
            {
                // The copy lets a handler unregister itself during its own call without breaking
                // the loop.
                foreach (var action in pair.Value.ToList())
                {
                    action(message);
                }
            }
        }
    }

    /// <summary>
    /// Settings held in memory, as the settings repository holds the synced ones.
    /// </summary>
    public class ZTestRepository : ZISettingsRepository
    {
        /// <summary>
        /// Stores one envelope per key; adding a key again replaces its envelope.
        /// </summary>
        private readonly Dictionary<string, ZSettingsEnvelope> _settings = new Dictionary<string, ZSettingsEnvelope>();

        public void Add(string key, object settings)
        {
            _settings[key] = new ZSettingsEnvelope { key = key, value = settings };
        }

        /// <summary>
        /// Always reports version 1.
        /// </summary>
        public long GetVersion() => 1;

        public IEnumerable<string> GetKeys() => _settings.Keys;

        /// <summary>
        /// A missing key throws KeyNotFoundException; TryGet is the way to look up a key that may
        /// be absent.
        /// </summary>
        public ZSettingsEnvelope Get(string key) => _settings[key];

        /// <summary>
        /// Builds the list at once, so a missing key throws here rather than later.
        /// </summary>
        public IEnumerable<ZSettingsEnvelope> Get(IEnumerable<string> keys) => keys.Select(Get).ToList();

        public bool TryGet(string key, out ZSettingsEnvelope envelope) => _settings.TryGetValue(key, out envelope);

        /// <summary>
        /// Ignores the version and progress handler; envelopes overwrite entries by key, and keys
        /// not given are kept.
        /// </summary>
        public void Set(long version, IEnumerable<ZSettingsEnvelope> envelopes, FenriNo.SettingsExtraction.Common.Util.ZSettingsProgressHandler progressHandler)
        {
            foreach (var envelope in envelopes)
            {
                _settings[envelope.key] = envelope;
            }
        }

        /// <summary>
        /// Keys that are not present are skipped without error.
        /// </summary>
        public void Delete(params string[] keys)
        {
            foreach (var key in keys)
            {
                _settings.Remove(key);
            }
        }
    }
}
