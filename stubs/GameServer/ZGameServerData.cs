// Stands in for the game's server, which is not rebuilt. What the server answers from the data that
// ships with the game (the resources folder): the server url of the network config, the settings
// version and bundles, and the versions that may play.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenriNo.AppLogic.Settings.Client;
using FenriNo.AppLogic.Settings.Common.Serialization;
using FenriNo.AppLogic.VersionControl.Common.Settings;
using JalriNor.Global;

namespace GameServer
{
    public class ZGameServerData
    {
        private ZSettingsZipResourcesRepository _repository;

        public static string ReadServerUrl()
        {
            return ZSection.LoadFromResources("config/network").GetValue<string>("server_url");
        }

        private ZSettingsZipResourcesRepository repository
        {
            get
            {
                if (_repository == null)
                {
                    _repository = new ZSettingsZipResourcesRepository(new ZZipJsonSerializer(new ZJsonSerializer()));
                }
                return _repository;
            }
        }

        /// <summary>
        /// The version of the settings that ship with the game (-1 when none ship).
        /// </summary>
        public long settingsVersion
        {
            get { return repository.GetVersion(); }
        }

        public List<string> playableVersions
        {
            get
            {
                var settings = Settings<ZVersionControlSettings>();
                return settings != null ? settings.playableVersions : new List<string>();
            }
        }

        /// <summary>
        /// The settings of that type as they ship with the game (null when they don't).
        /// </summary>
        public T Settings<T>() where T : class
        {
            var envelope = repository.Get(FenriNo.AppLogic.Settings.Common.ZSettingsKey.For<T>());
            return envelope != null ? envelope.value as T : null;
        }

        /// <summary>
        /// Per settings key that ships, the url of its file in the resources folder.
        /// </summary>
        public Dictionary<string, string> SettingsFileUrls()
        {
            return repository.GetKeys().ToDictionary(key => key,
                key => new Uri(Path.Combine(ResourcesFolder(), key + ".bytes")).AbsoluteUri);
        }

        /// <summary>
        /// The folder the game's resources load from: FENRINO_RESOURCES, or Assets/Resources found
        /// upwards from the working folder or from this program.
        /// </summary>
        private static string ResourcesFolder()
        {
            var folder = Environment.GetEnvironmentVariable("FENRINO_RESOURCES");
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); string.IsNullOrEmpty(folder) && dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "Assets", "Resources");
                    if (Directory.Exists(candidate))
                    {
                        folder = candidate;
                    }
                }
            }
            return folder;
        }
    }
}
