/*
 * Client-side holder of PvE profile data and settings. DoLoad registers this object on the
 * "appLogic" event bus for seven profile event types and opens a file event store. It loads
 * settings and profile data once the profile manager is inited, waiting for the "profile_set"
 * event if it is not yet. Each Handle method then applies one event to the cached ZProfileDataPve,
 * which UI code reads through profileData. The field-updating handlers do nothing until that data
 * exists, and DoUnload removes the registrations again.
 */
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Utils;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.Profile;
using FenriNo.Settings.UnlockConditions;
using JalriNor.Serialization;
using FenriNo.Menu.Screens;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Analytics.Common;
using FenriNo.AppLogic.Pve.Client.Ui;
using Newtonsoft.Json;
using UnityEngine.Events;

namespace FenriNo.AppLogic.Pve.Client
{
    /// <summary>
    /// Each event type is listed as both an event and a message handler; the single Handle overload
    /// per type serves both interfaces.
    /// </summary>
    public class ZPveManager : ZNewGlob<ZPveManager>,
         ZIEventHandler<ZProfileEventPveLocationUnlocked>, ZIMessageHandler<ZProfileEventPveLocationUnlocked>,
          ZIEventHandler<ZProfileEventPveLastPlayedLevelChanged>, ZIMessageHandler<ZProfileEventPveLastPlayedLevelChanged>,
            ZIEventHandler<ZProfileEventPveLevelUnlocked>, ZIMessageHandler<ZProfileEventPveLevelUnlocked>,
           ZIEventHandler<ZProfileEventPveInitDialogShowed>, ZIMessageHandler<ZProfileEventPveInitDialogShowed>,
          ZIEventHandler<ZProfileEventPveLevelProgressChanged>, ZIMessageHandler<ZProfileEventPveLevelProgressChanged>,
           ZIEventHandler<ZProfileEventPveLevelOpenedByKey>, ZIMessageHandler<ZProfileEventPveLevelOpenedByKey>,
          ZIEventHandler<ZProfileEventPveDataChanged>, ZIMessageHandler<ZProfileEventPveDataChanged>
    {
        // <location_id, skin_id>
        private Dictionary<string, int> _locationToSKinMap = new Dictionary<string, int>()
        {
            { "garden", 0 },
            { "castle", 1 },
            { "jail", 2 },
            { "lab", 3 },
            { "forge", 4 }
        };

        private ZIEventHolder<ZIEvent> _eventHolder;
        private ZProfileDataPve _profileDataPve;
        private ZPveLevelSettingsHolder _pveLevelSettings;
        private ZPveLocationSettingsHolder _pveLocationSettings;

        public ZIEventHolder<ZIEvent> eventHolder
        {
            get { return _eventHolder; }
        }

        public ZProfileDataPve profileData
        {
            get { return _profileDataPve; }
        }

        public ZPveLevelSettingsHolder levelsSettings
        {
            get { return _pveLevelSettings; }
        }

        public ZPveLocationSettingsHolder locationsSettings
        {
            get { return _pveLocationSettings; }
        }

        protected override void DoLoad()
        {
            ZEventBus.GetBus(
               "appLogic"
            ).RegisterHandler<ZProfileEventPveInitDialogShowed>(this);
            ZEventBus.GetBus(
                "appLogic"
            ).RegisterHandler<ZProfileEventPveLevelProgressChanged>(this);
            ZEventBus.GetBus(
                "appLogic"
            ).RegisterHandler<ZProfileEventPveLevelUnlocked>(this);
            ZEventBus.GetBus(
               "appLogic"
           ).RegisterHandler<ZProfileEventPveLastPlayedLevelChanged>(this);
            ZEventBus.GetBus(
               "appLogic"
           ).RegisterHandler<ZProfileEventPveLocationUnlocked>(this);
            ZEventBus.GetBus(
              "appLogic"
            ).RegisterHandler<ZProfileEventPveLevelOpenedByKey>(this);
            ZEventBus.GetBus(
              "appLogic"
            ).RegisterHandler<ZProfileEventPveDataChanged>(this);

            // Keyed by this class's full type name.
            _eventHolder = new ZFileEventStorage<ZIEvent>(typeof(ZPveManager).FullName);

            // If the profile is not ready, loading waits for the "profile_set" event; otherwise
            // settings and data are read at once.
            if (!ZProfileManager.instance.isInited)
            {
                ZObjectExtEvent.SubscribeEvent(
                    this, "profile_set", OnProfileInited
                );
                return;
            }

            OnProfileInited(null);
        }

        protected override void DoUnload()
        {
            // The event store is disposed before the handlers are removed.
            eventHolder.Dispose();
            ZEventBus.GetBus(
                "appLogic"
             ).UnRegisterHandler<ZProfileEventPveInitDialogShowed>(this);
            ZEventBus.GetBus(
                "appLogic"
            ).UnRegisterHandler<ZProfileEventPveLevelProgressChanged>(this);
            ZEventBus.GetBus(
                "appLogic"
             ).UnRegisterHandler<ZProfileEventPveLevelUnlocked>(this);
            ZEventBus.GetBus(
                "appLogic"
            ).UnRegisterHandler<ZProfileEventPveLastPlayedLevelChanged>(this);
            ZEventBus.GetBus(
               "appLogic"
           ).UnRegisterHandler<ZProfileEventPveLocationUnlocked>(this);
            ZEventBus.GetBus(
               "appLogic"
            ).UnRegisterHandler<ZProfileEventPveLevelOpenedByKey>(this);
            ZEventBus.GetBus(
               "appLogic"
            ).UnRegisterHandler<ZProfileEventPveDataChanged>(this);

            ZObjectExtEvent.TryUnsubscribeEvent(
                this, "profile_set", OnProfileInited
            );
        }

        public void Handle(ZProfileEventPveLocationUnlocked message)
        {
            // This is the only event recorded in the event holder, and it is recorded even before
            // profile data exists.
            _eventHolder.Add(message);

            if (_profileDataPve != null)
            {
                // Marks the location being left as completed and makes the new one current.
                _profileDataPve.locationsProgress[message.oldLocationId] = true;
                _profileDataPve.currentLocationId = message.newLocationId;
            }
        }

        public void Handle(ZProfileEventPveLastPlayedLevelChanged message)
        {
            if (_profileDataPve != null)
            {
                _profileDataPve.lastPlayedLevel = message.lastPlayedLevelNew;
            }
        }

        public void Handle(ZProfileEventPveLevelUnlocked message)
        {
            if (_profileDataPve != null)
            {
                // -1 marks a level as unlocked with no stars yet, which ZUiPveLevelWidget treats
                // as playable.
                _profileDataPve.levelsProgress[message.unlockdeLevel] = -1;
            }
        }

        public void Handle(ZProfileEventPveLevelProgressChanged message)
        {
            if (_profileDataPve != null)
            {
                // Overwrites the stored star count with the event's value as is, rather than
                // keeping the higher one.
                _profileDataPve.levelsProgress[message.levelNo] = message.starsCount;
            }
        }

        public void Handle(ZProfileEventPveInitDialogShowed message)
        {
            if (_profileDataPve != null)
            {
                _profileDataPve.isInitDialogShowed = message.isInitDialogShowed;
            }
        }

        public void Handle(ZProfileEventPveLevelOpenedByKey message)
        {
            if (_profileDataPve != null)
            {
                _profileDataPve.levelsOpenedByKeys.Add(message.unlockedLevel);
            }
        }

        public void Handle(ZProfileEventPveDataChanged message)
        {
            // Replaces the whole cached object, unlike the other handlers, and has no null guard,
            // so it can supply the data even before OnProfileInited runs.
            _profileDataPve = message.data;
        }

        public int GetSkinIndex(string locationId)
        {
            // e.g. "jail" gives 2; an id missing from the map gives -1.
            if (!_locationToSKinMap.ContainsKey(locationId))
            {
                return -1;
            }
            return _locationToSKinMap[locationId];
        }

        private void OnProfileInited(ZEventContext eventContext)
        {
            // Settings holders and profile data are read together, so levelsSettings and
            // locationsSettings stay null until this runs.
            _pveLevelSettings = ZSettingsManager.instance.GetSettings<ZPveLevelSettingsHolder>();
            _pveLocationSettings = ZSettingsManager.instance.GetSettings<ZPveLocationSettingsHolder>();
            _profileDataPve = ZProfileManager.instance.profile.pve;
        }

    }
}
