/*
 * Reads settings from Resources assets that hold a password-protected zip. Get serves from _cache;
 * on a miss Load reads the asset named by the key, inflates its first entry to text, deserialises
 * a ZSettingsEnvelope<TSettings> and rewraps key, value and version in an Object envelope for the
 * cache. Only successful loads are cached, so a missing asset is searched again on every Get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.Settings.Store
{
    /// <summary>
    /// Like the Resources json repository, but each asset is a password-protected zip and only its
    /// first entry is read.
    /// </summary>
    public class ZSettingsZipResourcesRepository : ZNewGlob<ZSettingsZipResourcesRepository>, ZISettingsRepository
    {
        /// <summary>
        /// Reads the $type names in the json, so fields declared as a base type or interface come
        /// back as their concrete types.
        /// </summary>
        protected JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings { 
            TypeNameHandling = TypeNameHandling.All
        };

        /// <summary>
        /// Keeps each loaded envelope for the repository's lifetime; entries leave only through
        /// Delete.
        /// </summary>
        protected Dictionary<String, ZSettingsEnvelope<Object>> _cache = new Dictionary<string, ZSettingsEnvelope<Object>>();
        
        public ZSettingsZipResourcesRepository()
        {

        }

        public TSettings Get<TSettings>(String key) where TSettings : class
        {
            TSettings result = null;
            if (_cache.ContainsKey(key))
            {
                // The cache is keyed by key alone: a later Get of the same key with another
                // TSettings throws InvalidCastException if the cached value does not fit.
                result = (TSettings)_cache[key].value;
            }
            else
            {
                var settingsEnvelope = this.Load<TSettings>(key);
                // A null envelope (no asset, empty archive or empty json) is not cached, and Get
                // returns null.
                if (settingsEnvelope != null)
                {
                    _cache[key] = settingsEnvelope;
                    result = (TSettings)_cache[key].value;
                }
            }
            return result;
        }

        public Boolean TryGet<TSettings>(String key, out TSettings settings) where TSettings : class
        {
            settings = this.Get<TSettings>(key);
            return settings != null;
        }

        public void Create<TSettings>(String key, TSettings settings) where TSettings : class
        {
            
        }

        /// <summary>
        /// Only the cached copy goes; the next Get loads the asset again.
        /// </summary>
        public void Delete(String key)
        {
            if (_cache.ContainsKey(key))
            {
                _cache.Remove(key);
            }
        }

        /// <summary>
        /// True only for keys Get has already loaded, not for assets that exist but were never
        /// read.
        /// </summary>
        public Boolean IsExist(String key)
        {
            Boolean result = _cache.ContainsKey(key);
            
            return result;
        }

        private ZSettingsEnvelope<Object> Load<TSettings>(String key) where TSettings : class
        {
            var json = (String)null;
            ZSettingsEnvelope<TSettings> settingsEnvelope = null;
            // The resource path is the key itself, relative to a Resources folder and without
            // extension.
            var path = String.Format("{0}", key);
            var textAssetZip = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            if (textAssetZip != null)
            {
                using (var objectStream = new MemoryStream(textAssetZip.bytes))
                {
                    using (var zipStream = new ZipInputStream(objectStream))
                    {
                        zipStream.Password = "<zip-password>";
                        // Only the first entry is used; an empty archive yields null json, and
                        // nothing is cached.
                        var zipEntry = zipStream.GetNextEntry();
                        if (zipEntry != null)
                        {
                            var chunk = new byte[4096];
                            using (var outputStream = new MemoryStream())
                            {
                                StreamUtils.Copy(zipStream, outputStream, chunk);
                                // Rewinds to the start so the reader sees the copied bytes.
                                outputStream.Seek(0, SeekOrigin.Begin);
                                using (var reader = new StreamReader(outputStream))
                                {
                                    json = reader.ReadToEnd();
                                }
                            }
                        }
                    }
                }
            }

            if (!String.IsNullOrEmpty(json))
            {
                settingsEnvelope = JsonConvert.DeserializeObject<ZSettingsEnvelope<TSettings>>(json, _jsonSerializerSettings);
            }

            // Rewrapping as an Object envelope lets one dictionary hold envelopes of any settings
            // type.
            var settingsJsonObject = settingsEnvelope == null ? null : new ZSettingsEnvelope<Object> { key = settingsEnvelope.key, value = settingsEnvelope.value, version = settingsEnvelope.version };
            return settingsJsonObject;
        }
    }
}
