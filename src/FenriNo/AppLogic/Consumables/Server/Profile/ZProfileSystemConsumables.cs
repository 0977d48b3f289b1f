/*
 * Keeps a profile's consumables (chips per upgradable object, gems, gold, keys with time-based
 * restoration, and power-ups) and changes them in response to dispatched commands. Each handler
 * checks the request against the stored balance, builds a change or failure event from the values
 * before mutating, applies the change to the shared profile data, and publishes the event or
 * events. DoSetup registers every handler with the command dispatcher and DoCleanup removes them
 * again. DoBegin loads the general consumables settings and then tops up keys for the time that
 * passed while the system was not running.
 */
using System;
using System.Collections.Generic;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Consumables.Server.Profile
{
    /// <summary>
    /// Command handler for all consumable earn and spend commands; its state lives in the profile
    /// data reached through the base class's data provider, apart from the settings cached below.
    /// </summary>
    public class ZProfileSystemConsumables :
        ZProfileSystemT<ZProfileData>,
        ZICommandHandler<ZProfileCmdTryEarnChips>,
        ZICommandHandler<ZProfileCmdTrySpendChips>,
        ZICommandHandler<ZProfileCmdTryEarnGems>,
        ZICommandHandler<ZProfileCmdTrySpendGems>,
        ZICommandHandler<ZProfileCmdTryEarnGold>,
        ZICommandHandler<ZProfileCmdTrySpendGold>,
        ZICommandHandler<ZProfileCmdTryEarnKeys>,
        ZICommandHandler<ZProfileCmdTrySpendKeys>,
        ZICommandHandler<ZProfileCmdKeysUpdate>,
        ZICommandHandler<ZProfileCmdTryIncreaseMaxKeysLimit>,
        ZICommandHandler<ZProfileCmdTryEarnPowerUp>,
        ZICommandHandler<ZProfileCmdTrySpendPowerUp>
    {
        #region ZProfileSystemConsumables

        /// <summary>
        /// Holds the key restore duration that UpdateKeys reads; it is loaded in DoBegin and
        /// cleared in DoCleanup, so key restoration works only between those two calls.
        /// </summary>
        private ZConsumablesGeneralSettings _generalSettings;

        #region Chips

        public void Handle(ZProfileCmdTryEarnChips message)
        {
            // Chips are counted separately for each upgradable object key, so one profile can hold
            // several independent chip balances.
            string key = message.upgradableObjectKey;
            // An unseen key is created with zero first, so the lookups that build the event below
            // cannot miss and oldValue reports 0 for a first earn.
            if (!_dataProvider.data.consumables.chips.ContainsKey(key))
                _dataProvider.data.consumables.chips[key] = 0;
            // The event is built before the balance changes, so oldValue is the stored count and
            // newValue is that count plus message.count; for example, 3 stored and 2 earned give 3
            // and 5.
            ZProfileEventChipsChanged profileEventChipsChanged = new ZProfileEventChipsChanged
            {
                oldValue = _dataProvider.data.consumables.chips[key],
                newValue = _dataProvider.data.consumables.chips[key] + message.count,
                targetObjectType = message.upgradableObjectKey,
                initiator = message.source,
                context = message.context
            };

            // The earn path performs no range check on count, so whatever the command carries is
            // added as is.
            _dataProvider.data.consumables.chips[key] += message.count;
            PublishEvents(profileEventChipsChanged);
        }

        public void Handle(ZProfileCmdTrySpendChips message)
        {
            // A spend publishes exactly one event, either the change or the failure, and the list
            // lets both branches share the single publish call at the end.
            List<ZProfileEvent> profileEvents = new List<ZProfileEvent>();
            string key = message.upgradableObjectKey;
            // Spending succeeds only if the key exists, its balance is positive, and the requested
            // value lies between zero and that balance. For example, with 5 stored, a request for
            // 5 leaves 0, while a request for 6 fails and leaves the balance untouched.
            if (_dataProvider.data.consumables.chips.ContainsKey(key) &&
                _dataProvider.data.consumables.chips[key] > 0 &&
                message.value >= 0 &&
                message.value <= _dataProvider.data.consumables.chips[key])
            {
                // Unlike the earn event, the initiator here is taken from the command's
                // destination, not its source.
                ZProfileEventChipsChanged profileEventChipsChanged = new ZProfileEventChipsChanged
                {
                    oldValue = _dataProvider.data.consumables.chips[key],
                    newValue = _dataProvider.data.consumables.chips[key] - message.value,
                    targetObjectType = key,
                    initiator = message.destination,
                    context = message.context
                };
                _dataProvider.data.consumables.chips[key] -= message.value;
                profileEvents.Add(profileEventChipsChanged);
            }
            else
            {
                // On failure no profile data is changed; the event names the object key so
                // listeners can tell which chip balance was short.
                ZProfileEventChipsChangeFailed profileEventChipsChangeFailed = new ZProfileEventChipsChangeFailed
                {
                    error = "The profile doesn't have enough chips",
                    upgradableObjectKey = key
                };
                profileEvents.Add(profileEventChipsChangeFailed);
            }
            PublishEvents(profileEvents);
        }

        private void RegisterChipsHandlers()
        {
            // Without a dispatcher nothing is registered, so these handlers are then reached only
            // through direct calls.
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdTryEarnChips>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTrySpendChips>(this);
            }
        }

        private void UnRegisterChipsHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTryEarnChips>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTrySpendChips>(this);
            }
        }

        #endregion

        #region Core

        /// <summary>
        /// Registration order across the consumable kinds does not matter, because each one
        /// registers its own command types.
        /// </summary>
        protected override void DoSetup()
        {
            RegisterChipsHandlers();
            RegisterGemsHandlers();
            RegisterGoldHandlers();
            RegisterKeysHandlers();
            RegisterPowerUpsHandlers();
        }

        /// <summary>
        /// Unregisters the same handlers that DoSetup registered and drops the cached settings;
        /// UpdateKeys cannot run again until DoBegin reloads them.
        /// </summary>
        protected override void DoCleanup()
        {
            UnRegisterChipsHandlers();
            UnRegisterGemsHandlers();
            UnRegisterGoldHandlers();
            UnRegisterKeysHandlers();
            UnRegisterPowerUpsHandlers();
            _generalSettings = null;
        }

        protected override void DoBegin()
        {
            // The settings must be loaded before UpdateKeys runs, because the restore calculation
            // divides by their keyRestoreDuration.
            _generalSettings = ZSettingsManager.instance.GetSettings<ZConsumablesGeneralSettings>();
            // Credits keys that were restored by time alone since keyUsedLastTime, as computed in
            // UpdateKeys.
            UpdateKeys();
        }

        #endregion // Core

        #region Gems

        public void Handle(ZProfileCmdTryEarnGems message)
        {
            // Gem events carry only the signed delta, not the old or new totals.
            ZProfileEventGemsChanged profileEventGemsChanged = new ZProfileEventGemsChanged
            {
                delta = message.value,
                initiator = message.source,
                context = message.context
            };
            _dataProvider.data.consumables.gems += message.value;
            PublishEvents(profileEventGemsChanged);
        }

        public void Handle(ZProfileCmdTrySpendGems message)
        {
            List<ZProfileEvent> profileEvents = new List<ZProfileEvent>();
            // A request equal to the whole balance is allowed and leaves zero gems; a negative
            // request goes to the failure branch.
            if (message.value >= 0 && message.value <= _dataProvider.data.consumables.gems)
            {
                ZProfileEventGemsChanged profileEventGemsChanged = new ZProfileEventGemsChanged
                {
                    delta = -message.value,
                    initiator = message.destination,
                    context = message.context
                };
                _dataProvider.data.consumables.gems -= message.value;
                profileEvents.Add(profileEventGemsChanged);
            }
            else
            {
                ZProfileEventGemsChangeFailed profileEventGemsChangeFailed = new ZProfileEventGemsChangeFailed
                {
                    error = "The profile doesn't have enough gems"
                };
                profileEvents.Add(profileEventGemsChangeFailed);
            }
            PublishEvents(profileEvents);
        }

        private void RegisterGemsHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdTryEarnGems>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTrySpendGems>(this);
            }
        }

        private void UnRegisterGemsHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTryEarnGems>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTrySpendGems>(this);
            }
        }

        #endregion

        #region Gold

        /// <summary>
        /// Adds message.value to gold without any range check and publishes the positive delta.
        /// </summary>
        public void Handle(ZProfileCmdTryEarnGold message)
        {
            ZProfileEventGoldChanged profileEventGoldChanged = new ZProfileEventGoldChanged
            {
                delta = message.value,
                initiator = message.source,
                context = message.context
            };
            _dataProvider.data.consumables.gold += message.value;
            PublishEvents(profileEventGoldChanged);
        }

        public void Handle(ZProfileCmdTrySpendGold message)
        {
            // The failure event is published only inside this branch, so a request of zero or less
            // changes nothing and publishes no event at all.
            if (message.value > 0)
            {
                List<ZProfileEvent> profileEvents = new List<ZProfileEvent>();
                // The whole balance may be spent; for example, 100 gold minus 100 leaves 0.
                if (message.value <= _dataProvider.data.consumables.gold)
                {
                    ZProfileEventGoldChanged profileEventGoldChanged = new ZProfileEventGoldChanged
                    {
                        delta = -message.value,
                        initiator = message.destination,
                        context = message.context
                    };
                    _dataProvider.data.consumables.gold -= message.value;
                    profileEvents.Add(profileEventGoldChanged);
                }
                else
                {
                    ZProfileEventGoldChangeFailed profileEventGemsChangeFailed = new ZProfileEventGoldChangeFailed
                    {
                        error = "The profile doesn't have enough gold"
                    };
                    profileEvents.Add(profileEventGemsChangeFailed);
                }
                PublishEvents(profileEvents);
            }
        }

        private void RegisterGoldHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdTryEarnGold>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTrySpendGold>(this);
            }
        }

        private void UnRegisterGoldHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTryEarnGold>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTrySpendGold>(this);
            }
        }

        #endregion

        #region Keys

        /// <summary>
        /// Key earn events pass along the current keyUsedLastTime, so listeners can work out when
        /// the next restored key is due.
        /// </summary>
        public void Handle(ZProfileCmdTryEarnKeys message)
        {
            int value = message.value;
            ZProfileEventKeysChanged profileEventKeysChanged = new ZProfileEventKeysChanged
            {
                delta = value,
                keyUsedLastTime = _dataProvider.data.consumables.keys.keyUsedLastTime,
                initiator = message.source,
                context = message.context
            };
            // Earning may take the key count above maxValue; only the time-based path in
            // UpdateKeys is capped at the limit.
            _dataProvider.data.consumables.keys.value += value;
            PublishEvents(profileEventKeysChanged);
        }

        public void Handle(ZProfileCmdTrySpendKeys message)
        {
            List<ZProfileEvent> profileEvents = new List<ZProfileEvent>();
            // Valid requests lie between zero and the current key count; anything else publishes
            // the failure event and leaves the key state untouched.
            if (message.value >= 0 && message.value <= _dataProvider.data.consumables.keys.value)
            {
                ZProfileEventKeysChanged profileEventKeysChanged = new ZProfileEventKeysChanged
                {
                    delta = -message.value,
                    initiator = message.destination,
                    context = message.context
                };
                // This check runs before the decrement. A full key store has no restore clock
                // running, so the clock starts now when the count is about to drop below the
                // maximum. With the store already below maximum, the existing timestamp is kept so
                // restore progress is not lost.
                if (_dataProvider.data.consumables.keys.value >= _dataProvider.data.consumables.keys.maxValue)
                    _dataProvider.data.consumables.keys.keyUsedLastTime = ZNewGlob<ZTimeManager>.instance.nowUtc;

                _dataProvider.data.consumables.keys.value -= message.value;
                // The timestamp is copied after the possible reset, so the event reports the
                // moment restoration is counted from.
                profileEventKeysChanged.keyUsedLastTime = _dataProvider.data.consumables.keys.keyUsedLastTime;
                profileEvents.Add(profileEventKeysChanged);
            }
            else
            {
                ZProfileEventKeysChangeFailed profileEventKeysChangeFailed = new ZProfileEventKeysChangeFailed
                {
                    error = "The profile doesn't have enough keys"
                };
                profileEvents.Add(profileEventKeysChangeFailed);
            }
            PublishEvents(profileEvents);
        }

        /// <summary>
        /// Lets callers trigger time-based key restoration on demand rather than only at DoBegin.
        /// </summary>
        public void Handle(ZProfileCmdKeysUpdate message)
        {
            UpdateKeys();
        }

        public void Handle(ZProfileCmdTryIncreaseMaxKeysLimit message)
        {
            // A full key store has no restore progress, so raising the cap starts the restore
            // clock now. Without this, the old timestamp would let UpdateKeys credit keys for time
            // spent while the store was full.
            if (_dataProvider.data.consumables.keys.value >= _dataProvider.data.consumables.keys.maxValue)
                _dataProvider.data.consumables.keys.keyUsedLastTime = ZNewGlob<ZTimeManager>.instance.nowUtc;

            _dataProvider.data.consumables.keys.maxValue += message.value;
            // oldValue is derived back from the new maximum; for example, a cap of 5 raised by 2
            // reports 5 and 7.
            PublishEvents(new ZProfileEventKeysMaxLimitChanged
            {
                oldValue = _dataProvider.data.consumables.keys.maxValue - message.value,
                newValue = _dataProvider.data.consumables.keys.maxValue
            });
        }

        public void Handle(ZGpEventGameFinished message)
        {
        }

        private void RegisterKeysHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdTryEarnKeys>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTrySpendKeys>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdKeysUpdate>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTryIncreaseMaxKeysLimit>(this);
            }
        }

        private void UnRegisterKeysHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTryEarnKeys>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTrySpendKeys>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdKeysUpdate>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTryIncreaseMaxKeysLimit>(this);
            }
        }

        /// <summary>
        /// Turns elapsed time into restored keys, never filling past maxValue, and advances the
        /// timestamp only by the time the credited keys consumed. Leftover time is kept as progress
        /// toward the next key.
        /// </summary>
        private void UpdateKeys()
        {
            // At or above the maximum nothing is restored.
            if (_dataProvider.data.consumables.keys.value < _dataProvider.data.consumables.keys.maxValue)
            {
                TimeSpan timePassedSinceLastKeyUsed = ZNewGlob<ZTimeManager>.instance.nowUtc -
                                                      _dataProvider.data.consumables.keys.keyUsedLastTime;
                // The ratio of ticks gives how many whole restore periods have passed; for
                // example, 25 minutes elapsed with a 10-minute duration gives 2.5.
                float restoredKeys = (float)timePassedSinceLastKeyUsed.Ticks /
                                     (float)_generalSettings.keyRestoreDuration.Ticks;
                // Below one full period nothing changes, and the partial progress stays in
                // keyUsedLastTime.
                if (restoredKeys >= 1f)
                {
                    // The cast drops the fraction, so 2.5 periods credit 2 keys.
                    int count = (int)restoredKeys;
                    // Caps the credit at the free room; for example, with 2 of 3 keys and 2
                    // periods passed, only 1 key is added.
                    if (count + _dataProvider.data.consumables.keys.value > _dataProvider.data.consumables.keys.maxValue)
                        count = _dataProvider.data.consumables.keys.maxValue - _dataProvider.data.consumables.keys.value;
                    // Advancing the timestamp by count whole periods keeps the remainder; in the
                    // 25-minute example with 2 keys credited, the timestamp moves 20 minutes and 5
                    // minutes of progress carry over.
                    _dataProvider.data.consumables.keys.keyUsedLastTime +=
                        new TimeSpan(count * _generalSettings.keyRestoreDuration.Ticks);
                    // Goes through the normal earn handler so a keys-changed event is published,
                    // with the source marked as "time" and no context.
                    Handle(new ZProfileCmdTryEarnKeys
                    {
                        value = count,
                        source = "time"
                    });
                }
            }
        }

        #endregion // Keys

        #region Power Ups

        public void Handle(ZProfileCmdTryEarnPowerUp message)
        {
            // The event is built before the count changes, so newValue is the stored count plus
            // message.count.
            ZProfileEventPowerUpChanged profileEventPowerUpChanged = new ZProfileEventPowerUpChanged
            {
                delta = message.count,
                powerUpType = message.powerUpType,
                newValue = _dataProvider.data.consumables.powerUps[message.powerUpType] + message.count,
                initiator = message.source,
                context = message.context
            };
            _dataProvider.data.consumables.powerUps[message.powerUpType] += message.count;
            PublishEvents(profileEventPowerUpChanged);
        }

        public void Handle(ZProfileCmdTrySpendPowerUp message)
        {
            List<ZProfileEvent> profileEvents = new List<ZProfileEvent>();
            // Spending needs a positive stored count for that power-up type and a request between
            // zero and that count; otherwise the failure event is published and the count stays as
            // it is.
            if (_dataProvider.data.consumables.powerUps[message.powerUpType] > 0 &&
                message.count >= 0 &&
                message.count <= _dataProvider.data.consumables.powerUps[message.powerUpType])
            {
                // delta is the negated request and newValue is the count that remains after the
                // subtraction below.
                ZProfileEventPowerUpChanged profileEventPowerUpChanged = new ZProfileEventPowerUpChanged
                {
                    delta = -message.count,
                    powerUpType = message.powerUpType,
                    newValue = _dataProvider.data.consumables.powerUps[message.powerUpType] - message.count,
                    initiator = message.destination,
                    context = message.context
                };
                _dataProvider.data.consumables.powerUps[message.powerUpType] -= message.count;
                profileEvents.Add(profileEventPowerUpChanged);
            }
            else
            {
                ZProfileEventPowerUpChangeFailed profileDataPowerUpChangeFailed =
                    new ZProfileEventPowerUpChangeFailed
                    {
                        error = "The profile doesn't have enough keys"
                    };
                profileEvents.Add(profileDataPowerUpChangeFailed);
            }
            PublishEvents(profileEvents);
        }

        /// <summary>
        /// Power-up spend and earn are registered together, like every other consumable kind in
        /// this class.
        /// </summary>
        private void RegisterPowerUpsHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler<ZProfileCmdTryEarnPowerUp>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdTrySpendPowerUp>(this);
            }
        }

        private void UnRegisterPowerUpsHandlers()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTryEarnPowerUp>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdTrySpendPowerUp>(this);
            }
        }

        #endregion // Power Ups

        #endregion // ZProfileSystemConsumables
    }
}
