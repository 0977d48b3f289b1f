/*
 * Applies the server-side profile rules for a defence dungeon: attack results, revenge marking,
 * map storage in sealed and unsealed slots, slot unlocking, and timed unsealing of a sealed map
 * into a playable one. Every handler changes `_dataProvider.data` first and then announces the
 * outcome through `PublishEvents`, and some also send follow-up commands with `PublishCommands`.
 * `DoSetup` loads the three settings tables and registers the handlers, and it must run before
 * `DoBegin`. `DoBegin` repairs attack numbering, unlocks slots whose conditions now hold and
 * finishes any unsealing whose time ran out. Unsealing state lives in `defence.unsealing`, and
 * progress is always recomputed from the start time plus every stored time reduction rather than
 * kept as a counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings.Ext;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.VersionControl.Common;
using FenriNo.Common.Commands;
using FenriNo.Settings;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.UnlockConditions;
using JalriNor;
using JalriNor.Global;
using JalriNor.Model;
using JalriNor.Skeleton;
using ZSettingsKey = FenriNo.AppLogic.Settings.Common.ZSettingsKey;

namespace FenriNo.AppLogic.Defence.Server.Profile
{
    public partial class ZProfileSystemDefence : ZProfileSystemT<ZProfileData>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceMapAdd>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceMapAdd>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceMapSell>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceMapSell>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceDungeonAttack>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceDungeonAttack>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZCmdSearchOpponent>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZCmdSearchOpponent>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceSpecialDialogShow>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceSpecialDialogShow>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceMapsSealedUpdate>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceMapsSealedUpdate>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceUnsealedSlotsUpdate>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceUnsealedSlotsUpdate>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceUnsealingSlotUpdate>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceUnsealingSlotUpdate>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceMapSealedSetToUnseal>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceMapSealedSetToUnseal>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceMapSealedSet>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceMapSealedSet>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceMapSealedUnset>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceMapSealedUnset>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceMapUnsealedSet>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceMapUnsealedSet>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceMapUnsealedUnset>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceMapUnsealedUnset>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceMapUnsetFromUnsealing>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceMapUnsetFromUnsealing>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceMapUnsealedSlotUnlock>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceMapUnsealedSlotUnlock>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceUnsealingStart>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceUnsealingStart>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceUnsealingCancel>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceUnsealingCancel>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceUnsealingTimeReduce>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceUnsealingTimeReduce>
        , FenriNo.Skeleton.Commands.ZICommandHandler<ZProfileCmdDefenceUnsealingUpdate>
        , FenriNo.Skeleton.Messages.ZIMessageHandler<ZProfileCmdDefenceUnsealingUpdate>
    {
        #region Fields

        // Cap on stored attack results. Before each new result is added, the oldest is removed
        // once the list already holds this many, so the list stays at 15 or fewer.
        private const int _maxResultsCount = 15;
        
        // Supplies `CreateBaseMap`, `baseRoomId` and the per-slot `unlockSlotConditions`. It is
        // assigned in `DoSetup` and read by the attack, slot and unlocking logic.
        private ZDefenceGeneralSettings _generalSettings;
        // Holds one entry per map rarity, carrying `unsealingDuration` and `durabilityRange`. A
        // map whose rarity has no entry can neither start nor finish unsealing.
        private ZDefenceMapRarityTableSettings _rarityTableSettings;
        // Holds rows keyed by PvE location and rarity, each listing weighted room ranges.
        // `CompeteUnsealing` uses them to choose the room of a freshly unsealed map.
        private ZDefenceMapUnsealTableSettings _unsealTableSettings;
        // Maps the runtime type of an unlock condition to the check that evaluates it. It is
        // filled in `RegisterUnlockingHandlers`, so a condition whose type is missing here never
        // unlocks its slot.
        private Dictionary<Type, Func<ZIUnlockCondition, bool>> _unlockCheckMethods;
        
        #endregion
        
        #region ZICommandHandler<ZProfileCmdDefenceDungeonAttack>
        
        // Charges the stolen gold, optionally steals a ritual orb, records the attack result, and
        // wears down one durability point on each defending map that had a room result.
        public void Handle(ZProfileCmdDefenceDungeonAttack message)
        {
            var events = new List<ZProfileEvent>();
            // The gold spend is sent as a separate command, so it is handled by whichever system
            // owns gold, not by this one.
            PublishCommands(new ZProfileCmd[]
            {
                new ZProfileCmdTrySpendGold()
                {
                    value = message.result.stolenGold,
                    destination = "defence_result",
                }
            });
            // An orb can only be stolen while a ritual is executing and the result reports at
            // least one stolen orb.
            if (_dataProvider.data.ritual.state == ZProfileDataRitual.State.Executing && message.result.stolenOrb > 0)
            {
                PublishCommands(new ZProfileCmd[]
                {
                    new ZProfileCmdRitualOrbSteal()
                    {
                        slotId = message.result.orbSlotId,
                        time = message.time
                    }
                });
            }
            // This trims before adding, so with 15 results stored, result 0 is dropped and the
            // list is back at 15 after the add below.
            if (_dataProvider.data.defence.results.Count >= _maxResultsCount)
            {
                _dataProvider.data.defence.results.RemoveAt(0);
            }
            // `result` is the same object as `message.result`. Setting its time and index here
            // also changes the object sent later in `ZProfileEventDefenceDungeonWasAttacked`.
            var result = message.result;
            result.defenceTime = message.time;
            // The post-increment hands out the current counter and then advances it, which gives
            // each stored result a unique index. `ZCmdSearchOpponent` later looks results up by
            // that index.
            result.index = _dataProvider.data.defence.attacksIndex++;
            // The result's `defenceMaps` are rebuilt as copies of slots 0 and 1. This runs before
            // the durability loop, so the copies keep the pre-attack durability. It requires the
            // inventory to hold at least two slots with maps.
            result.defenceMaps.Clear();
            for (var i = 0; i < 2; i++)
            {
                result.defenceMaps.Add(new ZDefenceMapUnsealedSettings()
                {
                    id = _dataProvider.data.defence.inventory[i].map.id,
                    roomId = _dataProvider.data.defence.inventory[i].map.roomId,
                    skin = _dataProvider.data.defence.inventory[i].map.skin,
                    initialDurability = _dataProvider.data.defence.inventory[i].map.initialDurability,
                    currentDurability = _dataProvider.data.defence.inventory[i].map.currentDurability,
                    rarity = _dataProvider.data.defence.inventory[i].map.rarity,
                });
            }
            // There is one room result per defending slot, with room result i paired with
            // `inventory[i]`. Each such slot gets its own `ZProfileEventDefenceActiveMapChanged`
            // holding the map as it was before the hit.
            for (var i = 0; i < message.result.roomResults.Count; i++)
            {
                var eventDungeonResult = new ZProfileEventDefenceActiveMapChanged()
                {
                    timestamp = message.time,
                    indexMap = i,
                    initialMap = new ZDefenceMapUnsealedSettings()
                    {
                        id = _dataProvider.data.defence.inventory[i].map.id,
                        roomId = _dataProvider.data.defence.inventory[i].map.roomId,
                        skin = _dataProvider.data.defence.inventory[i].map.skin,
                        rarity = _dataProvider.data.defence.inventory[i].map.rarity,
                        initialDurability = _dataProvider.data.defence.inventory[i].map.initialDurability,
                        currentDurability = _dataProvider.data.defence.inventory[i].map.currentDurability
                    }
                };
                // Each attack costs exactly one durability point per attacked map, whatever the
                // room outcome.
                _dataProvider.data.defence.inventory[i].map.currentDurability--;
                
                // `from` is rebuilt as current + 1 because the decrement has already happened. For
                // example, durability 3 gives from 3 and to 2.
                eventDungeonResult.events.Add(new ZProfileEventDefenceMapDurabilityChanged()
                { 
                    mapIndex = i,
                    from = _dataProvider.data.defence.inventory[i].map.currentDurability + 1,
                    to = _dataProvider.data.defence.inventory[i].map.currentDurability,
                });
                
                // A map at zero or below is reported as destroyed with its final values. The slot
                // then gets a new base map, so a defending slot is never left empty.
                if (_dataProvider.data.defence.inventory[i].map.currentDurability <= 0)
                {
                    eventDungeonResult.events.Add(new ZProfileEventDefenceMapDestroyed()
                    {
                        map = new ZDefenceMapUnsealedSettings()
                        {
                            id = _dataProvider.data.defence.inventory[i].map.id,
                            roomId = _dataProvider.data.defence.inventory[i].map.roomId,
                            skin = _dataProvider.data.defence.inventory[i].map.skin,
                            rarity = _dataProvider.data.defence.inventory[i].map.rarity,
                            initialDurability = _dataProvider.data.defence.inventory[i].map.initialDurability,
                            currentDurability = _dataProvider.data.defence.inventory[i].map.currentDurability
                        }
                    });
                    // The destroyed event above keeps its own copy of the map, so swapping the
                    // slot's map here does not change what the event reports.
                    _dataProvider.data.defence.inventory[i].map = _generalSettings.CreateBaseMap();
                }

                // The nested durability and destroyed events travel inside the active-map event,
                // not as top-level events.
                events.Add(eventDungeonResult);
            }
            
            // The result is stored only after the maps are updated. The attacked event goes last,
            // after all per-map events, in one publish.
            _dataProvider.data.defence.results.Add(result);
            events.Add(new ZProfileEventDefenceDungeonWasAttacked()
            {
                result = message.result
            });
            PublishEvents(events);
        }
        
        #endregion
        
        #region ZICommandHandler<ZCmdSearchOpponent>
        
        // Marks a stored attack result as revenged when an opponent search names it. A search
        // without a result, or naming an index no longer stored, changes nothing and publishes
        // nothing.
        public void Handle(ZCmdSearchOpponent message)
        {
            if (message.defenceDungeonResult != null)
            {
                // Matching is by the `index` assigned in the attack handler, not by list position.
                // Positions shift when old results are trimmed, but indices do not.
                var result = _dataProvider.data.defence.results.Find(x => x.index == message.defenceDungeonResult.index);
                if (result != null)
                {
                    result.isRevenged = true;

                    PublishEvents(new ZProfileEvent[]
                    {
                        new ZProfileEventDefenceDungeonAttackRevenged()
                        {
                            result = result,
                        }
                    });
                }
            }
        }
        
        #endregion
        
        #region ZICommandHandler<ZProfileCmdDefenceSpecialDialogShow>
        
        // Records that the special dialog has been shown. Repeated commands keep the flag true and
        // publish the event again each time.
        public void Handle(ZProfileCmdDefenceSpecialDialogShow message)
        {
            _dataProvider.data.defence.isSpecialDialogShowed = true;

            PublishEvents(new ZProfileEvent[]
            {
                new ZProfileEventDefenceSpecialDialogShowed(),
            });
        }
        
        #endregion
        
        #region ZICommandHandler<ZProfileCmdDefenceMapAdd>
        
        // Stores each incoming map according to its kind. Sealed maps always go to the sealed
        // list, while an unsealed map goes into the first unlocked, empty slot or is reported as
        // failed.
        public void Handle(ZProfileCmdDefenceMapAdd message)
        {
            var events = new List<ZProfileEvent>();
            var addedMaps = new List<ZDefenceMapBaseSettings>();
            var failedMaps = new List<ZDefenceMapBaseSettings>();
            foreach (var item in message.maps)
            {
                // A separate sealed-list update event is added for every sealed map. Each one
                // refers to the live `sealedMaps` list, not a snapshot.
                if (item is ZDefenceMapSealedSettings sealedMap)
                {
                    _dataProvider.data.defence.sealedMaps.Add(sealedMap);
                    addedMaps.Add(item);
                    events.Add(new ZProfileEventDefenceMapsSealedUpdated()
                    {
                        maps = _dataProvider.data.defence.sealedMaps,
                        transactionId = message.transactionId
                    });
                }
                if (item is ZDefenceMapUnsealedSettings unsealedMap)
                {
                    // Only slots that are both unlocked and empty are eligible. Because the slot
                    // is chosen for being empty, `previousMap` in the event below is always null
                    // here.
                    var slot = _dataProvider.data.defence.inventory.Find(x => x.locked == false && x.map == null);
                    if (slot != null)
                    {
                        var prevMap = slot.map;
                        slot.map = unsealedMap;
                        addedMaps.Add(item);
                        events.Add(new ZProfileEventDefenceMapUnsealedSet()
                        {
                            slotIndex = slot.index,
                            currentMap = slot.map,
                            previousMap = prevMap,
                        });
                    }
                    else
                    {
                        failedMaps.Add(unsealedMap);
                    }
                }
            }

            // The added event is always published, even when `addedMaps` is empty. It lists only
            // maps that were actually stored.
            events.Add(new ZProfileEventDefenceMapAdded()
            {
                maps = addedMaps,
                initiator = message.source,
                context = message.context
            });
            // The failure event lists only unsealed maps that found no slot. Sealed maps cannot
            // fail in this handler.
            if (failedMaps.Count > 0)
            {
                events.Add(new ZProfileEventDefenceMapAddFailed()
                {
                    maps = failedMaps,
                    error = "No availible slots",
                });
            }
            
            PublishEvents(events);
        }
        
        #endregion
        
        #region JalriNor.Logic.Kit.ZLogicKitBase

        // Registers the handlers in the core region. Every call is skipped when there is no
        // dispatcher, so the handlers can then only be reached by direct calls.
        private void RegisterCoreHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceMapAdd>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceMapSell>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceDungeonAttack>(this);
                _commandDispatcher.RegisterHandler<ZCmdSearchOpponent>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceSpecialDialogShow>(this);
            }
        }

        // Numbers stored results that lack indices. When the counter is 0 but results exist, they
        // are renumbered by position and the counter continues after them. For example, 3 results
        // become indices 0, 1 and 2, and the next attack gets 3.
        private void FixAttackIndex()
        {
            if (_dataProvider.data.defence.attacksIndex == 0 && _dataProvider.data.defence.results.Count > 0)
            {
                _dataProvider.data.defence.attacksIndex = _dataProvider.data.defence.results.Count;
                for (int i = 0; i < _dataProvider.data.defence.results.Count; i++)
                {
                    _dataProvider.data.defence.results[i].index = i;
                }
            }
        }

        // Mirrors `RegisterCoreHandlers` and removes the same five handler types.
        private void UnRegisterCoreHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceMapAdd>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceMapSell>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceDungeonAttack>(this);
                _commandDispatcher.UnRegisterHandler<ZCmdSearchOpponent>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceSpecialDialogShow>(this);
            }
        }
        
        // The settings must be loaded before any handler can run, because the handlers read them
        // directly. `RegisterUnlockingHandlers` also builds `_unlockCheckMethods`, which `DoBegin`
        // needs.
        protected override void DoSetup()
        {
            _rarityTableSettings = ZSettingsManager.instance.GetSettings<ZDefenceMapRarityTableSettings>();
            _unsealTableSettings = ZSettingsManager.instance.GetSettings<ZDefenceMapUnsealTableSettings>();
            _generalSettings = ZSettingsManager.instance.GetSettings<ZDefenceGeneralSettings>();
            RegisterCoreHandlers();
            RegisterUnlockingHandlers();
            RegisterMovementsHandlers();
            RegisterUnsealingHandlers();
        }

        // Removes every handler group. Through `UnRegisterUnlockingHandlers` it also empties the
        // condition table, so unlock checks find no methods until setup runs again.
        protected override void DoCleanup()
        {
            UnRegisterCoreHandlers();
            UnRegisterUnlockingHandlers();
            UnRegisterMovementsHandlers();
            UnRegisterUnsealingHandlers();
        }

        // Repairs the attack numbering first, then unlocks any slots whose conditions now hold.
        // Last, it completes an unsealing that finished while the profile was not running, which
        // can publish a completion event at start.
        protected override void DoBegin()
        {
            FixAttackIndex();
            CheckUnlockingConditions();
            CheckUnsealingStatus();
        }
        
        #endregion
        
        #region Movements
        
        // Republishes the current sealed list under the caller's transaction id without changing
        // anything. The three handlers that follow likewise only report state.
        public void Handle(ZProfileCmdDefenceMapsSealedUpdate message)
        {
            PublishEvents(new ZProfileEvent[]
            {
                new ZProfileEventDefenceMapsSealedUpdated()
                {
                    transactionId = message.transactionId,
                    maps = _dataProvider.data.defence.sealedMaps,
                }
            });
        }
        
        // Reports the live inventory list, including locked and empty slots.
        public void Handle(ZProfileCmdDefenceUnsealedSlotsUpdate message)
        {
            PublishEvents(new ZProfileEvent[]
            {
                new ZProfileEventDefenceMapUnsealedSlotsUpdated()
                {
                    transactionId = message.transactionId,
                    slots = _dataProvider.data.defence.inventory,
                }
            });
        }
        
        // Reports the whole unsealing record: the map being unsealed, the result map, the start
        // time and the reductions.
        public void Handle(ZProfileCmdDefenceUnsealingSlotUpdate message)
        {
            PublishEvents(new ZProfileEvent[]
            {
                new ZProfileEventDefenceMapUnsealingSlotUpdated()
                {
                    transactionId = message.transactionId,
                    unsealingData = _dataProvider.data.defence.unsealing,
                }
            });
        }
        
        // Picks the sealed map that the next unsealing will process. A null map leaves state
        // untouched and publishes an empty event list.
        public void Handle(ZProfileCmdDefenceMapSealedSetToUnseal message)
        {
            var events = new List<ZProfileEvent>();
            if (message.map != null)
            {
                _dataProvider.data.defence.unsealing.unsealingMap = message.map;
                events.Add(new ZProfileEventDefenceMapUnsealingSlotUpdated()
                {
                    transactionId = message.transactionId,
                    unsealingData = _dataProvider.data.defence.unsealing,
                });
            }
            PublishEvents(events);
        }
        
        // Appends the map without checking for duplicates. The same id can therefore appear twice,
        // and `MapSealedUnset` would remove both copies.
        public void Handle(ZProfileCmdDefenceMapSealedSet message)
        {
            var events = new List<ZProfileEvent>();

            _dataProvider.data.defence.sealedMaps.Add(message.map);
            events.Add(new ZProfileEventDefenceMapsSealedUpdated()
            {
                transactionId = message.transactionId,
                maps = _dataProvider.data.defence.sealedMaps,
            });
            
            PublishEvents(events);
        }
        
        // Removes every sealed map whose id matches, so duplicates go together. An unknown id
        // still publishes the update event with the unchanged list.
        public void Handle(ZProfileCmdDefenceMapSealedUnset message)
        {
            var events = new List<ZProfileEvent>();
            
            _dataProvider.data.defence.sealedMaps.RemoveAll(x => x.id == message.map.id);
            events.Add(new ZProfileEventDefenceMapsSealedUpdated()
            {
                transactionId = message.transactionId,
                maps = _dataProvider.data.defence.sealedMaps,
            });
            
            PublishEvents(events);
        }
        
        // Places a map into a given slot if that slot exists and is unlocked. Any map already
        // there is replaced, and a locked or missing slot leads to no change and no event.
        public void Handle(ZProfileCmdDefenceMapUnsealedSet message)
        {
            var events = new List<ZProfileEvent>();
            var slot = _dataProvider.data.defence.inventory.Find(x => x.index == message.slotIndex && x.locked == false);
            if (slot != null)
            {
                var prevMap = slot.map;
                slot.map = message.unsealedMap;

                // In slots 0 and 1, replacing a map that sits in the base room emits a destroyed
                // event for that base map. Replacing a map in another room, or in any other slot,
                // emits no destroyed event.
                switch (slot.index)
                {
                    case 0:
                        if (prevMap != null && prevMap.roomId.value == _generalSettings.baseRoomId)
                        {
                            events.Add(new ZProfileEventDefenceMapDestroyed()
                            {
                                map = prevMap
                            });
                        }
                        break;
                    case 1:
                        if (prevMap != null && prevMap.roomId.value == _generalSettings.baseRoomId)
                        {
                            events.Add(new ZProfileEventDefenceMapDestroyed()
                            {
                                map = prevMap
                            });
                        }
                        break;
                }

                // The set event carries both maps, so a listener can return `previousMap` wherever
                // it belongs.
                events.Add(new ZProfileEventDefenceMapUnsealedSet()
                {
                    transactionId = message.transactionId,
                    slotIndex = slot.index,
                    currentMap = slot.map,
                    previousMap = prevMap,
                });
            }
            
            PublishEvents(events);
        }
        
        // Empties a given unlocked slot. Slots 0 and 1 are refilled at once with a new base map,
        // so those two slots never stay empty after this command.
        public void Handle(ZProfileCmdDefenceMapUnsealedUnset message)
        {
            var events = new List<ZProfileEvent>();
            var slot = _dataProvider.data.defence.inventory.Find(x => x.index == message.slotIndex && x.locked == false);
            if (slot != null)
            {
                var prevMap = slot.map;
                slot.map = null;
                // At this point `slot.map` is already null, so this unset event reports a null
                // map.
                events.Add(new ZProfileEventDefenceMapUnsealedUnset()
                {
                    transactionId = message.transactionId,
                    slotIndex = slot.index,
                    unsealedMap = slot.map
                });
                // For the refilled slots, the second unset event has no transaction id. The set
                // event then reports the new base map with the removed map as `previousMap`.
                if (slot.index == 0 || slot.index == 1)
                {
                    slot.map = _generalSettings.CreateBaseMap();
                    events.Add(new ZProfileEventDefenceMapUnsealedUnset()
                    {
                        slotIndex = slot.index,
                        unsealedMap = slot.map
                    });
                    events.Add(new ZProfileEventDefenceMapUnsealedSet()
                    {
                        transactionId = message.transactionId,
                        slotIndex = slot.index,
                        currentMap = slot.map,
                        previousMap = prevMap,
                    });
                }
            }
                
            PublishEvents(events);
        }
        
        // Clears the unsealing record completely, including a finished `unsealedMap` and any
        // running timer. No event records how much time had elapsed.
        public void Handle(ZProfileCmdDefenceMapUnsetFromUnsealing message)
        {
            var events = new List<ZProfileEvent>();
            _dataProvider.data.defence.unsealing.unsealingMap = null;
            _dataProvider.data.defence.unsealing.unsealedMap = null;
            _dataProvider.data.defence.unsealing.isExecuting = false;
            // `DateTime.MinValue` marks no start time. Nothing reads it while `isExecuting` is
            // false, because `GetProgress` and `GetLeftTime` both check that flag first.
            _dataProvider.data.defence.unsealing.startTime = DateTime.MinValue;
            _dataProvider.data.defence.unsealing.reduceList.Clear();
            events.Add(new ZProfileEventDefenceMapUnsealingSlotUpdated()
            {
                transactionId = message.transactionId,
                unsealingData = _dataProvider.data.defence.unsealing,
            });
            PublishEvents(events);
        }
        
        // Registers the nine movement handlers, skipped when there is no dispatcher.
        private void RegisterMovementsHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceMapsSealedUpdate>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceUnsealedSlotsUpdate>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceUnsealingSlotUpdate>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceMapSealedSetToUnseal>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceMapSealedSet>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceMapSealedUnset>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceMapUnsealedSet>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceMapUnsealedUnset>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceMapUnsetFromUnsealing>(this);
            }
        }
        
        // Mirrors `RegisterMovementsHandlers` and removes the same nine handler types.
        private void UnRegisterMovementsHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceMapsSealedUpdate>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceUnsealedSlotsUpdate>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceUnsealingSlotUpdate>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceMapSealedSetToUnseal>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceMapSealedSet>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceMapSealedUnset>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceMapUnsealedSet>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceMapUnsealedUnset>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceMapUnsetFromUnsealing>(this);
            }
        }
        
        #endregion
        
        #region Unlocking
        
        // Unlocks a slot by index. The slot is looked up whatever its lock state, so the failure
        // event covers both a missing slot and one that is already unlocked.
        public void Handle(ZProfileCmdDefenceMapUnsealedSlotUnlock message)
        {
            var events = new List<ZProfileEvent>();
            var slot = _dataProvider.data.defence.inventory.Find(x => x.index == message.slotIndex);
            if (slot != null && slot.locked == true)
            {
                slot.locked = false;
                events.Add(new ZProfileEventDefenceMapUnsealedSlotUnlocked()
                {
                    slotIndex = slot.index,
                });
            }
            else
            {
                events.Add(new ZProfileEventDefenceMapUnsealedSlotUnlockFailed()
                {
                    slotIndex = message.slotIndex,
                    error = "Slot is not found or slot has already unlocked",
                });
            }

            PublishEvents(events);
        }
        
        // Besides registering, this builds the table of condition checks. Only reach-level and
        // reach-league conditions can ever pass.
        private void RegisterUnlockingHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceMapUnsealedSlotUnlock>(this);
            }
            _unlockCheckMethods = new Dictionary<Type, Func<ZIUnlockCondition, bool>>
            {
                { typeof(ZReachLevelUnlockCondition), CheckReachLevelCondition },
                { typeof(ZReachLeagueUnlockCondition), CheckReachLeagueCondition },
            };
        }
        
        // Clearing the table makes any later `CheckUnlockingConditions` call unlock only slots
        // that have no configured condition.
        private void UnRegisterUnlockingHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceMapUnsealedSlotUnlock>(this);
            }
            _unlockCheckMethods.Clear();
        }
        
        // Goes through every locked slot. A slot with no configured condition is unlocked at once,
        // while one with a condition unlocks only when a registered check returns true.
        private void CheckUnlockingConditions()
        {
            // `FindAll` returns a separate list, so unlocking slots during the loop does not
            // change what the loop iterates.
            var lockedSlots = _dataProvider.data.defence.inventory.FindAll(x => x.locked == true);
            foreach (var slot in lockedSlots)
            {
                if (_generalSettings.unlockSlotConditions.ContainsKey(slot.index))
                {
                    var unlockCondition = _generalSettings.unlockSlotConditions[slot.index];
                    // A null condition, or one of a type missing from the table, leaves the slot
                    // locked. This differs from a missing entry, which unlocks the slot.
                    if (unlockCondition != null && _unlockCheckMethods.ContainsKey(unlockCondition.GetType())
                        && _unlockCheckMethods[unlockCondition.GetType()].Invoke(unlockCondition))
                    {
                        // The unlock handler is called directly rather than dispatched, so each
                        // unlock publishes its own event in turn.
                        Handle(new ZProfileCmdDefenceMapUnsealedSlotUnlock()
                        {
                            slotIndex = slot.index,
                        });
                    }
                }
                else
                {
                    Handle(new ZProfileCmdDefenceMapUnsealedSlotUnlock()
                    {
                        slotIndex = slot.index,
                    });
                }
            }
        }
        
        // Passes when the profile level is at least the required value; level 10 meets a condition
        // of 10. A condition of another type always fails.
        private bool CheckReachLevelCondition(ZIUnlockCondition condition)
        {
            var result = false;
            if (condition is ZReachLevelUnlockCondition reachLevelCondition)
            {
                result = _dataProvider.data.progress.level >= reachLevelCondition.value;
            }
            return result;
        }
        
        // Compares the current league id with the league enum's integer value, so the check
        // depends on league ids and enum values sharing one ordering.
        private bool CheckReachLeagueCondition(ZIUnlockCondition condition)
        {
            var result = false;
            if (condition is ZReachLeagueUnlockCondition leagueCondition)
            {
                result = _dataProvider.data.league.leagueIdCurrent >= (int)leagueCondition.leagueType;
            }
            return result;
        }
        
        #endregion
        
        #region Unsealing
        
        // Starts the timer for the chosen sealed map. It records the current PvE location, which
        // later selects the unsealing table row, and the current UTC time.
        public void Handle(ZProfileCmdDefenceUnsealingStart message)
        {
            var events = new List<ZProfileEvent>();
            if (_dataProvider.data.defence.unsealing.isExecuting == false)
            {
                var map = _dataProvider.data.defence.unsealing.unsealingMap;
                if (map != null)
                {
                    var raritySettings = _rarityTableSettings.rarities.Find(x => x.value == _dataProvider.data.defence.unsealing.unsealingMap.rarity);
                    // When the map's rarity has no table entry, nothing changes and no event is
                    // published, not even a failure.
                    if (raritySettings != null)
                    {
                        _dataProvider.data.defence.unsealing.pveLocation = _dataProvider.data.pve.currentLocationId;
                        _dataProvider.data.defence.unsealing.startTime = ZNewGlob<ZTimeManager>.instance.nowUtc;
                        _dataProvider.data.defence.unsealing.isExecuting = true;
                        events.Add(new ZProfileEventDefenceUnsealingStarted()
                        {
                            map = map,
                            startTime = _dataProvider.data.defence.unsealing.startTime,
                        });
                    }
                }
                else
                {
                    events.Add(new ZProfileEventDefenceUnsealingStartFailed()
                    {
                        map = null,
                        error = "Cannot start unsealing, because unsealing map is not set",
                    });
                }
            }
            else
            {
                events.Add(new ZProfileEventDefenceUnsealingStartFailed()
                {
                    map = null,
                    error = "Cannot start unsealing, because other unsealing process is active",
                });
            }
            
            PublishEvents(events);
        }
        
        // Stops a running unsealing and reports how long it ran. The chosen map stays in
        // `unsealingMap`, so a later start can run it again from zero.
        public void Handle(ZProfileCmdDefenceUnsealingCancel message)
        {
            var events = new List<ZProfileEvent>();
            if (_dataProvider.data.defence.unsealing.isExecuting == true)
            {
                // The elapsed time is measured before `startTime` is reset. Computing it
                // afterwards would measure from `DateTime.MinValue`.
                var elapsedTime = ZNewGlob<ZTimeManager>.instance.nowUtc - _dataProvider.data.defence.unsealing.startTime;
                _dataProvider.data.defence.unsealing.isExecuting = false;
                _dataProvider.data.defence.unsealing.startTime = DateTime.MinValue;
                _dataProvider.data.defence.unsealing.reduceList.Clear();
                events.Add(new ZProfileEventDefenceUnsealingCancelled()
                {
                    map = _dataProvider.data.defence.unsealing.unsealingMap,
                    elapsedTime = elapsedTime,
                });
            }
            else
            {
                events.Add(new ZProfileEventDefenceUnsealingCancelFailed()
                {
                    map = _dataProvider.data.defence.unsealing.unsealingMap,
                    error = "Unsealing process is not executing",
                });
            }

            PublishEvents(events);
        }
        
        // Shortens a running unsealing by adding a reduction entry. It does not complete the
        // unsealing itself; completion waits for the next status check.
        public void Handle(ZProfileCmdDefenceUnsealingTimeReduce message)
        {
            var events = new List<ZProfileEvent>();
            if (_dataProvider.data.defence.unsealing.isExecuting == true)
            {
                // For example, with a 60-minute duration, 10 minutes elapsed and a 30-minute
                // reduction, the left time falls from 50 to 20 minutes.
                var newLeftTime = GetLeftTime() - message.value;
                // The clamp applies only to the reported left time. The full `message.value` is
                // stored, so progress can overshoot and is then capped at 1 in `GetProgress`.
                if (newLeftTime < TimeSpan.Zero)
                {
                    newLeftTime = TimeSpan.Zero;
                }
                var reduceEvent = new ZProfileEventDefenceUnsealingTimeReduced()
                {
                    value = message.value,
                    leftTime = newLeftTime,
                    reason = message.reason,
                    transactionId = message.transactionId,
                    unsealingMap = _dataProvider.data.defence.unsealing.unsealingMap,
                };
                // The event object itself is stored as the reduction record. Its `value` is summed
                // by `GetProgress` and `GetLeftTime`, and the list is cleared when unsealing ends.
                _dataProvider.data.defence.unsealing.reduceList.Add(reduceEvent);
                events.Add(reduceEvent);
            }
            else
            {
                events.Add(new ZProfileEventDefenceUnsealingTimeReduceFailed()
                {
                    transactionId = message.transactionId,
                    error = "Cannot reduce time, because unsealing process is not executing"
                });
            }
            
            PublishEvents(events);
        }
        
        // Completes the unsealing first if its time is up, then reports current state. After a
        // completion, `isExecuting` is false, progress reads 0 and `unsealingMap` is null.
        public void Handle(ZProfileCmdDefenceUnsealingUpdate message)
        {
            CheckUnsealingStatus();
            var progress = GetProgress();
            PublishEvents(new ZProfileEvent[]
            {
                new ZProfileEventDefenceUnsealingUpdated()
                {
                    unsealingInProgress = _dataProvider.data.defence.unsealing.isExecuting,
                    reduceList = _dataProvider.data.defence.unsealing.reduceList.Select(x => x.value).ToList(),
                    unsealingMap = _dataProvider.data.defence.unsealing.unsealingMap,
                    startTime = _dataProvider.data.defence.unsealing.startTime,
                    progress = progress,
                },
            });
        }
        
        // Registers the four unsealing handlers, skipped when there is no dispatcher.
        private void RegisterUnsealingHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceUnsealingStart>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceUnsealingCancel>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceUnsealingTimeReduce>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdDefenceUnsealingUpdate>(this);
            }
        }
        
        // Mirrors `RegisterUnsealingHandlers` and removes the same four handler types.
        private void UnRegisterUnsealingHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceUnsealingStart>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceUnsealingCancel>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceUnsealingTimeReduce>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdDefenceUnsealingUpdate>(this);
            }
        }
        
        // Finishes a running unsealing once its progress reaches 1. Before that it publishes an
        // empty list, so it can be called freely, as `DoBegin` and the update handler do.
        private void CheckUnsealingStatus()
        {
            var events = new List<ZProfileEvent>();
            if (_dataProvider.data.defence.unsealing.isExecuting == true)
            {
                if (_dataProvider.data.defence.unsealing.unsealingMap != null)
                {
                    var raritySettings = _rarityTableSettings.rarities.Find(x => x.value == _dataProvider.data.defence.unsealing.unsealingMap.rarity);
                    if (raritySettings != null)
                    {
                        var progress = GetProgress();
                        if (progress >= 1f)
                        {
                            // Durability is drawn from the rarity's range. The upper bound is
                            // passed as max + 1, which lets max itself be drawn when `Range`
                            // treats its upper end as exclusive.
                            var durability = ZRandomUtility.Range(raritySettings.durabilityRange.min, raritySettings.durabilityRange.max + 1);    
                            // If no unseal table row matches, `CompeteUnsealing` returns nothing
                            // and state stays executing. The check then repeats on every later
                            // call.
                            events.AddRange(CompeteUnsealing(durability));
                        }
                    }
                }
            }

            PublishEvents(events);
        }
        
        // Turns the sealed map being unsealed into a new unsealed map and clears the timer. The
        // result is stored in `unsealing.unsealedMap` and the events are returned to the caller
        // for publishing.
        private List<ZProfileEvent> CompeteUnsealing(int durability, bool forceCompete = false) 
        {
            List<ZProfileEvent> result = new List<ZProfileEvent>();
            var sealedMap = _dataProvider.data.defence.unsealing.unsealingMap;
            if (sealedMap != null)
            {
                // The row is chosen by the PvE location stored at start, not the current one.
                // Moving on in PvE after starting does not change the possible rooms.
                var settings = _unsealTableSettings.unsealSettingsItems.Find(x => x.pveLocation == _dataProvider.data.defence.unsealing.pveLocation && x.rarity == sealedMap.rarity);
                if (settings != null)
                {
                    // The weights are keyed by position in `roomsRanges`, so the index that
                    // `ZMath.RandomValue` returns selects that same range.
                    Dictionary<int, float> roomBalance = new Dictionary<int, float>();
                    for (int i = 0; i < settings.roomsRanges.Count; i++)
                    {
                        roomBalance.Add(i, settings.roomsRanges[i].weight);
                    }
                    var index = ZMath.RandomValue(roomBalance);
                    var roomsRangeSettings = settings.roomsRanges[index];
                    // The room number is drawn from the chosen range, with the same max + 1 bound
                    // as the durability draw, and is turned into a room settings key.
                    var roomIndex = ZRandomUtility.Range(roomsRangeSettings.rooms.min, roomsRangeSettings.rooms.max + 1);
                    var roomId = ZSettingsKey.For<ZRoomSettings>(roomIndex);

                    var unsealedSettings = new ZDefenceMapUnsealedSettings()
                    {
                        rarity   = sealedMap.rarity,
                        id       = ZNewGlob<ZTimeManager>.instance.nowUtc.Ticks.ToString("D"),
                        skin     = roomsRangeSettings.skin,
                        roomId   = new ZGameplayId(){value = roomId},
                        initialDurability = durability,
                        currentDurability = durability,
                    };
                    
                    // The start time and a copy of the reductions are taken before the record is
                    // reset. The completion event can still report them after `reduceList` is
                    // cleared.
                    var startTime = _dataProvider.data.defence.unsealing.startTime;
                    var reduceList = new List<ZProfileEventDefenceUnsealingTimeReduced>(_dataProvider.data.defence.unsealing.reduceList);
                    _dataProvider.data.defence.unsealing.isExecuting = false;
                    _dataProvider.data.defence.unsealing.startTime = DateTime.MinValue;
                    _dataProvider.data.defence.unsealing.unsealingMap = null;
                    _dataProvider.data.defence.unsealing.unsealedMap = unsealedSettings;
                    _dataProvider.data.defence.unsealing.reduceList.Clear();
                    result.Add(new ZProfileEventDefenceUnsealingCompleted()
                    {
                        startTime = startTime,
                        reduceList = reduceList,
                        mapSealed = sealedMap,
                        mapUnsealed = unsealedSettings,
                        isForceUnsealed = forceCompete,
                    });
                }
            }
            
            return result;
        }
        
        // Progress is (time since start + all reductions) / rarity duration, capped at 1. For
        // example, 15 minutes elapsed plus 15 minutes of reductions over 60 minutes gives 0.5. It
        // is 0 when not executing or when the rarity is unknown.
        private float GetProgress() 
        {
            float result = 0;
            if (_dataProvider.data.defence.unsealing.isExecuting == true)
            {
                // This dereferences `unsealingMap` without a null check, which relies on the shown
                // handlers only setting `isExecuting` while that map is set.
                var raritySettings = _rarityTableSettings.rarities.Find(x => x.value == _dataProvider.data.defence.unsealing.unsealingMap.rarity);
                if (raritySettings != null)
                {
                    long reduceTicks = _dataProvider.data.defence.unsealing.reduceList.Sum(x => x.value.Ticks);
                    var startTime = _dataProvider.data.defence.unsealing.startTime;
                    result = (float)(ZNewGlob<ZTimeManager>.instance.nowUtc - startTime + TimeSpan.FromTicks(reduceTicks)).Ticks / (float)raritySettings.unsealingDuration.Ticks;
                    result = Math.Min(result, 1f);
                }
            }
            
            return result;
        }
        
        // Returns duration minus (elapsed + reductions), with no lower clamp. It goes negative
        // once the time is exceeded, which is why `UnsealingTimeReduce` clamps its result to zero.
        // It returns zero when not executing or when the rarity is unknown.
        private TimeSpan GetLeftTime()
        {
            var resultTimeSpan = TimeSpan.Zero;
            if (_dataProvider.data.defence.unsealing.isExecuting == true)
            {
                var raritySettings = _rarityTableSettings.rarities.Find(x => x.value == _dataProvider.data.defence.unsealing.unsealingMap.rarity);
                if (raritySettings != null)
                {
                    long reduceTicks = _dataProvider.data.defence.unsealing.reduceList.Sum(x => x.value.Ticks);
                    var startTime = _dataProvider.data.defence.unsealing.startTime;
                    var timeSpan = ZNewGlob<ZTimeManager>.instance.nowUtc - startTime + TimeSpan.FromTicks(reduceTicks);
                    resultTimeSpan = raritySettings.unsealingDuration - timeSpan;
                }
            }

            return resultTimeSpan;
        }
        #endregion
    }
}
