// Stands in for the game's server, which is not rebuilt. What the server answers from the data that
// ships with the game (the resources folder): the server url of the network config, the settings
// version and bunch, and the versions that may play.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Settings.Common.Serialization;
using FenriNo.AppLogic.Settings.Common.Versioning;
using FenriNo.AppLogic.VersionControl.Common.Settings;
using JalriNor.Global;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ZGameServerData
    {
        private readonly ZISerializer _serializer = new ZZipJsonSerializer(new ZJsonSerializer());

        private ZSettingsBunch _settings;

        private string _settingsFileUrl;

        public static string ReadServerUrl()
        {
            return ZSection.LoadFromResources("config/network").GetValue<string>("server_url");
        }

        /// <summary>
        /// The settings that ship with the game as one bunch: the version and every envelope that
        /// settings_version names, read from the resources folder only (not from a player's
        /// downloaded copies, which the game's repository would prefer).
        /// </summary>
        private ZSettingsBunch settings
        {
            get
            {
                if (_settings == null)
                {
                    _settings = new ZSettingsBunch { version = -1 };
                    var versionFile = Path.Combine(ResourcesFolder(), "settings_version.bytes");
                    if (File.Exists(versionFile))
                    {
                        var container = _serializer.Deserialize<JObject>(File.ReadAllBytes(versionFile));
                        _settings.version = (long)container["version"];
                        _settings.envelopes = container["keys"].Values<string>().Select(key => _serializer.Deserialize<ZSettingsEnvelope>(
                            File.ReadAllBytes(Path.Combine(ResourcesFolder(), key + ".bytes")))).ToList();
                    }
                }
                return _settings;
            }
        }

        /// <summary>
        /// The version of the settings that ship with the game (-1 when none ship).
        /// </summary>
        public long settingsVersion
        {
            get { return settings.version; }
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
            var key = FenriNo.AppLogic.Settings.Common.ZSettingsKey.For<T>();
            var envelope = settings.envelopes.FirstOrDefault(x => x.key == key);
            return envelope != null ? envelope.value as T : null;
        }

        /// <summary>
        /// The url of one bunch file of the shipped settings (their version and every envelope, as
        /// ZSettingsBunchInputFile reads it), written with the game's serializer into the server's
        /// data folder on first need.
        /// </summary>
        public Dictionary<string, string> SettingsFileUrls(string dataFolder)
        {
            if (_settingsFileUrl == null)
            {
                var path = Path.Combine(dataFolder, string.Format("settings_{0}.bunch", settingsVersion));
                Directory.CreateDirectory(dataFolder);
                File.WriteAllBytes(path, _serializer.Serialize(settings));
                _settingsFileUrl = new Uri(path).AbsoluteUri;
            }
            return new Dictionary<string, string> { { "settings", _settingsFileUrl } };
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
