/*
 * Keeps loaded settings in memory by key and mirrors them as JSON files under the app's data path.
 * Load runs a ZJobLoadSettings, waits on it and caches the answer's envelope. Get and TryGet read
 * only that cache, so a key must be loaded or created first. Create writes the file and caches the
 * object at once, Delete removes both, and IsExist checks the cache and then the disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;
using FenriNo.Common.Utils;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.Settings.Store
{
    public class ZSettingsJsonFileRepository : ZNewGlob<ZSettingsJsonFileRepository>, ZISettingsRepository
    {
        protected JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All
        };

        /// <summary>
        /// Maps each settings key to its last loaded or created envelope; entries change only in
        /// Load, Create and Delete.
        /// </summary>
        protected Dictionary<String, ZSettingsEnvelope<Object>> _cache = new Dictionary<string, ZSettingsEnvelope<Object>>();

        public ZSettingsJsonFileRepository()
        {

        }

        /// <summary>
        /// Loads types one after another in argument order, each under the key ZSettingsKey.For
        /// gives for it. Nothing runs until the returned enumerator is iterated.
        /// </summary>
        public IEnumerator Load(params Type[] settingsTypes)
        {
            foreach (var type in settingsTypes)
            {
                var key = ZSettingsKey.For(type);
                yield return Load(type, key);
            }
        }

        public IEnumerator Load(Type settingsType, String settingsKey)
        {
            // The settings type is known only at runtime, so the closed job type is built by
            // reflection. MakeGenericType throws ArgumentException for a type that breaks the
            // class constraint.
            var genericType = typeof(ZJobLoadSettings<>).MakeGenericType(settingsType);
            var constructor = genericType.GetConstructor(new Type[] { typeof(String) });
            if (constructor != null)
            {
                var jobLoad = (ZIJob)constructor.Invoke(new object[] { settingsKey });
                yield return this.ScheduleAndWaitJob(jobLoad);
                // ans is read by name through reflection because the job is held as ZIJob; if the
                // property is not found, nothing is cached.
                var ansProperty = genericType.GetProperty("ans");
                if (ansProperty != null)
                {
                    object ans = ansProperty.GetValue(jobLoad, null);
                    var loadAns = ans as ZLoadSettingsAns;

                    // A failed load leaves any earlier cache entry for the key in place.
                    if (loadAns != null && loadAns.settingsEnvelope != null)
                        _cache[settingsKey] = loadAns.settingsEnvelope;
                }
            }
        }

        /// <summary>
        /// Returns null for an uncached key; a cached value of another type throws
        /// InvalidCastException.
        /// </summary>
        public TSettings Get<TSettings>(String key) where TSettings : class
        {
            TSettings result = null;
            if (_cache.ContainsKey(key))
            {
                result = (TSettings)_cache[key].value;
            }
            return result;
        }

        /// <summary>
        /// Returns true for any cached key; a load that produced nothing is not cached.
        /// </summary>
        public Boolean TryGet<TSettings>(String key, out TSettings settings) where TSettings : class
        {
            Boolean result = false;
            settings = null;

            if (_cache.ContainsKey(key))
            {
                result = true;
                // As in Get, the cast throws InvalidCastException if the stored object is not a
                // TSettings.
                settings = (TSettings)_cache[key].value;
            }

            return result;
        }

        /// <summary>
        /// Writes settings to &lt;dataPath&gt;/Settings/&lt;key&gt;.json, replacing any existing
        /// file, then caches them so Get sees them without a reload. FileStream does not create
        /// folders, so the Settings folder must already exist.
        /// </summary>
        public void Create<TSettings>(String key, TSettings settings) where TSettings : class
        {
            var filePath = this.GetFilePath(key);

            var json = JsonConvert.SerializeObject(settings, _jsonSerializerSettings);
            using (var writer = new FileStream(filePath, FileMode.Create))
            {
                using (TextWriter textWriter = new StreamWriter(writer))
                {
                    textWriter.Write(json);
                }
            }

            // The version is the current UTC tick count written as plain decimal digits.
            var ans = new ZSettingsEnvelope<Object>
            {
                key = key,
                value = settings,
                version = DateTime.UtcNow.Ticks.ToString("D")
            };

            _cache[key] = ans;
        }

        /// <summary>
        /// Either part may be absent; a missing cache entry or a missing file is skipped without
        /// error.
        /// </summary>
        public void Delete(String key)
        {
            if(_cache.ContainsKey(key))
            {
                _cache.Remove(key);
            }

            var filePath = this.GetFilePath(key);
            if(File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// A file that exists but was never loaded still counts, so true here does not mean Get
        /// returns a value.
        /// </summary>
        public Boolean IsExist(String key)
        {
            Boolean result = _cache.ContainsKey(key);
            if(!result)
            {
                result = File.Exists(this.GetFilePath(key));
            }
            return result;
        }

        private void ExtractSettings(Object obj)
        {
            var args = obj as Object[];

            if (args != null)
            {
                var zipStream = args[0] as Stream;
                var extractPath = args[1] as String;

                if (zipStream != null)
                {
                    var fastZip = new FastZip();
                    fastZip.Password = "<zip-password>";
                    fastZip.ExtractZip(zipStream, extractPath, FastZip.Overwrite.Prompt, fileName => true, null, null, false, true);
                    zipStream.Close();
                    zipStream = null;
                }
            }
        }

        private String GetFileName(String key)
        {
            return string.Format("{0}.json", key);
        }

        /// <summary>
        /// Builds &lt;dataPath&gt;/Settings/&lt;key&gt;.json, matching
        /// ZJobLoadSettings.GetFilePath.
        /// </summary>
        private String GetFilePath(String key)
        {
            var dataPath = ZDataPathUtil.dataPath;
            var parentFolder = Path.Combine(dataPath, "Settings");
            var filePath = Path.Combine(parentFolder, GetFileName(key));
            return filePath;
        }

        private String GetStreamingAssetsFilePath(String key)
        {
            var dataPath = Application.streamingAssetsPath;
            var parentFolder = Path.Combine(dataPath, "Settings");
            var filePath = Path.Combine(parentFolder, GetFileName(key));
            return filePath;
        }
    }
}
