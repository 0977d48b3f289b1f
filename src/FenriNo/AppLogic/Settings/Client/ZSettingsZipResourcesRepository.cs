/*
 * Stores settings envelopes as one serialized .bytes file per key, plus a version file holding the
 * version number and key list, and serves reads through an in-memory cache. Envelope reads look
 * first in the persistent Settings folder and fall back to bundled Resources. Writes go to a
 * folder chosen at construction: the project's resources folder in the editor outside play mode,
 * and the persistent Settings folder otherwise. Set and Delete drop the affected keys from the
 * cache so later reads load them again.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Settings.Common.Versioning;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using FenriNo.SettingsExtraction.Common.Util;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Settings.Common.Serialization;
using UnityEngine;

namespace FenriNo.AppLogic.Settings.Client
{
    public class ZSettingsZipResourcesRepository : ZISettingsRepository
    {
        /// <summary>
        /// Keyed by settings key. It also holds null for keys that failed to load, so such a key is
        /// not looked up again until Set or Delete removes it.
        /// </summary>
        protected Dictionary<string, ZSettingsEnvelope> _cache = new Dictionary<string, ZSettingsEnvelope>();
        private const string _versionFileName = "settings_version";
        private const string _resourcesFolder = "Common/Settings.Store/Resources";
        private const string _settingsFolder = "Settings";
        private ZISerializer _serializer;

        private string _storeSettingsFolder;
        /// <summary>
        /// In the editor outside play mode, writes target the project's resources folder under the
        /// data path; in a player or in play mode, they target persistent storage.
        /// </summary>
        public ZSettingsZipResourcesRepository(ZISerializer serializer)
        {
            _serializer = serializer;
            if (Application.isEditor && !Application.isPlaying)
            {
                _storeSettingsFolder = Path.Combine(Application.dataPath, _resourcesFolder);
            }
            else
            {
                _storeSettingsFolder = Path.Combine(Application.persistentDataPath, _settingsFolder);
            }
        }

        /// <summary>
        /// Returns -1 when no version file is found, because GetContainer's default then stands.
        /// </summary>
        public long GetVersion()
        {
            var container = GetContainer();
            return container.version;
        }

        /// <summary>
        /// Keys come from the version file; when none is found, the default container yields an
        /// empty list.
        /// </summary>
        public IEnumerable<string> GetKeys()
        {
            var container = GetContainer();
            return container.keys;
        }

        

        /// <summary>
        /// The first call for a key loads and caches it. Later calls return the cached value,
        /// including a cached null for a key that had no data.
        /// </summary>
        public ZSettingsEnvelope Get(string key)
        {
            ZSettingsEnvelope envelope = null;
            if (_cache.ContainsKey(key))
            {
                envelope = _cache[key];
            }
            else
            {
                envelope = Load(key);
                _cache[key] = envelope;
            }
            return envelope;
        }

        /// <summary>
        /// Lazy: each key is fetched only when the caller advances the sequence.
        /// </summary>
        public IEnumerable<ZSettingsEnvelope> Get(IEnumerable<string> keys)
        {
            foreach (var key in keys)
            {
                yield return Get(key);
            }
        }

        /// <summary>
        /// Uses the same caching as Get and returns false when the envelope is null, whether it was
        /// freshly loaded or cached.
        /// </summary>
        public bool TryGet(string key, out ZSettingsEnvelope envelope)
        {
            bool result = false;
            if (_cache.ContainsKey(key))
            {
                envelope = _cache[key];
                result = envelope != null;
            }
            else
            {
                envelope = Load(key);
                _cache[key] = envelope;
                result = envelope != null;
            }
            return result;
        }

        /// <summary>
        /// Writes each envelope, overwriting any existing file. It then replaces the version file
        /// with the new version and only the keys just written, so keys not passed drop out of the
        /// list even though their files remain.
        /// </summary>
        public void Set(long version, IEnumerable<ZSettingsEnvelope> envelopes, ZSettingsProgressHandler progressHandlerHandler)
        {
            List<string> keys = new List<string>();
            foreach (var envelope in envelopes)
            {
                keys.Add(envelope.key);
                // A key containing path separators lands in a subfolder, for example key a/b
                // becomes Settings/a/b.bytes, which is why the directory is created here.
                var path = Path.Combine(_storeSettingsFolder, string.Format("{0}.bytes", envelope.key));
                var folder = Path.GetDirectoryName(path);
                if (!String.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                using (var fileStream = new FileStream(path, FileMode.Create))
                using (var sourceStream = new MemoryStream(_serializer.Serialize(envelope)))
                {
                    StreamUtils.Copy(sourceStream, fileStream, new byte[4096]);
                }
                // Evicted so the next Get reloads through Load, which reads the persistent
                // Settings folder first and then Resources.
                if (_cache.ContainsKey(envelope.key))
                {
                    _cache.Remove(envelope.key);
                }
            }
            // Written after all envelope files, so the version changes only once every file is on
            // disk; an exception midway leaves the old version file in place.
            SetContainer(new ZSettingsKeysContainer{version = version, keys = keys});
        } 

        /// <summary>
        /// A null or empty argument does nothing. A key with no file is still evicted from the
        /// cache.
        /// </summary>
        public void Delete(params string[] keys)
        {
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    var path = Path.Combine(_storeSettingsFolder, string.Format("{0}.bytes", key));
                    if (!String.IsNullOrEmpty(path) && File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    if (_cache.ContainsKey(key))
                    {
                        _cache.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Always points into persistent storage, regardless of the write folder chosen at
        /// construction.
        /// </summary>
        private string GetDataPath(string key)
        {
            return Path.Combine(Path.Combine(Application.persistentDataPath, _settingsFolder) , string.Format("{0}.bytes", key));
        }

        /// <summary>
        /// Returns null when neither source has data for the key.
        /// </summary>
        private ZSettingsEnvelope Load(string key)
        {
            byte[] data = null;
            ZSettingsEnvelope result = null;
            var modfiedDataPath = GetDataPath(key);
            if (File.Exists(modfiedDataPath))
            {
                data = File.ReadAllBytes(modfiedDataPath);
            }
            else
            {
                // Uses the key itself as the Resources path, so it must name a TextAsset under a
                // Resources folder; the format call leaves the key unchanged.
                TextAsset asset = (TextAsset)Resources.Load(string.Format("{0}", key), typeof (TextAsset));
                if (asset != null)
                {
                    data = asset.bytes;
                }
            }
            if (data != null)
            {
                result = _serializer.Deserialize<ZSettingsEnvelope>(data);
            }
            return result;
        }

        private ZSettingsKeysContainer GetContainer()
        {
            // The default version -1 and empty key list stand when no file is found.
            ZSettingsKeysContainer container = new ZSettingsKeysContainer(){version = -1};
            byte[] data = null;
            // In the editor outside play mode, only the project file is read, with no Resources
            // fallback.
            if (Application.isEditor && !Application.isPlaying)
            {
                var path = string.Format("{0}/{1}/{2}.bytes", Application.dataPath, _resourcesFolder, _versionFileName);
                if (File.Exists(path))
                {
                    data = File.ReadAllBytes(path);
                }
            }
            else
            {
                var path = string.Format("{0}/{1}/{2}.bytes", Application.persistentDataPath, _settingsFolder, _versionFileName);
                if (File.Exists(path))
                {
                    data = File.ReadAllBytes(path);
                }
                else
                {
                    TextAsset asset = (TextAsset)Resources.Load(_versionFileName, typeof(TextAsset));
                    if (asset != null)
                    {
                        data = asset.bytes;
                    }
                }
            }
            if (data != null)
            {
                container = _serializer.Deserialize<ZSettingsKeysContainer>(data);
            }
            return container;
        }

        private void SetContainer(ZSettingsKeysContainer container)
        {
            var path = Path.Combine(_storeSettingsFolder, string.Format("{0}.bytes",  _versionFileName));
            var folder = Path.GetDirectoryName(path);
            if (!String.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (var fileStream = new FileStream(path, FileMode.Create))
            using (var sourceStream = new MemoryStream(_serializer.Serialize(container)))
            {
                StreamUtils.Copy(sourceStream, fileStream, new byte[4096]);
            }
        }

        /// <summary>
        /// Serialized form of the version file: the version number and the keys written by the last
        /// Set.
        /// </summary>
        [Serializable]
        class ZSettingsKeysContainer
        {
            public long version;
            public List<string> keys = new List<string>();
        }
    }
}
