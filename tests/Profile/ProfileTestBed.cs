using System;
using System.Collections.Generic;
using System.IO;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Settings.Client;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Settings.Common.Serialization;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using UnityEngine;

namespace FenriNo.Tests.Profile
{
    /// <summary>
    /// Joins profile systems on a profile the way ZProfileHandler.Setup does (a holder on the
    /// appLogic buses, then Begin), over the settings data shipped in Assets/Resources, and
    /// records every profile event published.
    /// </summary>
    public sealed class ProfileTestBed : IDisposable, ZIEventHandler<ZProfileEvent>
    {
        private readonly string _dataFolder;

        public ProfileTestBed()
        {
            EngineLoop.Reset();
            // Settings downloaded earlier would stand before the shipped ones: keep a clean data folder.
            _dataFolder = Path.Combine(Path.GetTempPath(), "fenrino-profile-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dataFolder);
            Environment.SetEnvironmentVariable("FENRINO_DATA", _dataFolder);
            ZSettingsManager.instance.Reset();
            repository = new ZSettingsZipResourcesRepository(new ZZipJsonSerializer(new ZJsonSerializer()));
            ZSettingsManager.instance.SetRepository(repository);
            profile = new ZProfileData { id = "profile-1" };
            ZEventBus.GetBus(ZBusTag.appLogic).RegisterHandler<ZProfileEvent>(this);
        }

        public ZSettingsZipResourcesRepository repository { get; private set; }

        public ZProfileData profile { get; set; }

        public ZProfileSystemHolder<ZProfileData> holder { get; private set; }

        public List<ZProfileEvent> events { get; } = new List<ZProfileEvent>();

        /// <summary>
        /// Batches of events the provider was asked to save.
        /// </summary>
        public List<ZProfileEvent[]> saved { get; } = new List<ZProfileEvent[]>();

        /// <summary>
        /// The profile as each save sent it (a clone, as the network provider sends it).
        /// </summary>
        public List<ZProfileData> savedProfiles { get; } = new List<ZProfileData>();

        public void Join(params ZProfileSystemT<ZProfileData>[] systems)
        {
            holder = new ZProfileSystemHolder<ZProfileData>(new Provider(this));
            holder.Setup(profile, ZEventBus.GetBus(ZBusTag.appLogic), ZCommandBus.GetBus(ZBusTag.appLogic), systems);
            holder.Begin();
        }

        public void Publish(ZProfileCmd command)
        {
            ZCommandBus.GetBus(ZBusTag.appLogic).Publish(command);
        }

        public List<T> Events<T>() where T : ZProfileEvent
        {
            return events.FindAll(x => x is T).ConvertAll(x => (T)x);
        }

        public void Handle(ZProfileEvent message)
        {
            events.Add(message);
        }

        public void Dispose()
        {
            if (holder != null)
            {
                holder.End();
                holder.Cleanup();
            }
            // As at the game's logout, the managers that mirror the profile let go of the buses.
            JalriNor.Global.ZObjectExtEvent.SendEvent(this, "logout");
            ZSettingsManager.instance.Reset();
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("FENRINO_DATA", null);
            try { Directory.Delete(_dataFolder, true); } catch (IOException) { }
        }

        private class Provider : ZProfileDataProvider<ZProfileData>
        {
            private readonly ProfileTestBed _bed;

            public Provider(ProfileTestBed bed)
            {
                _bed = bed;
            }

            protected override void DoSave(params ZProfileEvent[] events)
            {
                _bed.saved.Add(events);
                _bed.savedProfiles.Add((ZProfileData)data.Clone());
            }
        }
    }
}
