/*
 * Settings are loaded lazily from Resources text assets. Get serves from the cache or calls Load,
 * which reads the TextAsset named by the key, deserializes a typed envelope and rewraps it as an
 * Object envelope for caching. TryGet goes through Get, so it can also trigger a load. Delete
 * clears only the cache, so the next Get loads the asset again.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.Settings.Store
{
    /// <summary>
    /// Read-only repository over Resources text assets; Create does nothing and IsExist only
    /// reflects what is already cached.
    /// </summary>
    public class ZSettingsJsonResourcesRepository : ZNewGlob<ZSettingsJsonResourcesRepository>, ZISettingsRepository
    {
        /// <summary>
        /// Shared by every Load; type names embedded in the json decide which concrete settings
        /// type is built.
        /// </summary>
        protected JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All
        };

        /// <summary>
        /// Holds only successful loads, so a key whose resource is missing is retried on every Get.
        /// </summary>
        protected Dictionary<String, ZSettingsEnvelope<Object>> _cache = new Dictionary<string, ZSettingsEnvelope<Object>>();

        public ZSettingsJsonResourcesRepository()
        {

        }


        public TSettings Get<TSettings>(String key) where TSettings : class
        {
            TSettings result = null;
            if (_cache.ContainsKey(key))
            {
                // Throws InvalidCastException if the key was cached as an incompatible type, e.g.
                // Get<A>("k") followed by Get<B>("k").
                result = (TSettings)_cache[key].value;
            }
            else
            {
                // A missing resource is not cached and yields null.
                var envelope = this.Load<TSettings>(key);
                if (envelope != null)
                {
                    _cache[key] = envelope;
                    result = (TSettings)envelope.value;
                }
            }
            return result;
        }

        public Boolean TryGet<TSettings>(String key, out TSettings settings) where TSettings : class
        {
            // Reports false when no settings are found.
            settings = this.Get<TSettings>(key);
            return settings != null;
        }

        public void Create<TSettings>(String key, TSettings settings) where TSettings : class
        {

        }

        /// <summary>
        /// The Resources asset itself cannot be removed; only the cached copy goes.
        /// </summary>
        public void Delete(String key)
        {
            if (_cache.ContainsKey(key))
            {
                _cache.Remove(key);
            }
        }

        public Boolean IsExist(String key)
        {
            Boolean result = _cache.ContainsKey(key);

            return result;
        }

        /// <summary>
        /// Returns null when no asset exists at the key or its text is empty; malformed json makes
        /// JsonConvert throw to the caller.
        /// </summary>
        private ZSettingsEnvelope<Object> Load<TSettings>(String key) where TSettings : class
        {
            String json = null;
            ZSettingsEnvelope<TSettings> settingsEnvelope = null;
            // The key is used as the Resources path as is, without a ".json" extension, as
            // Resources.Load expects.
            var path = String.Format("{0}", key);
            // Null results from a missing asset and from an asset that is not a TextAsset are
            // treated alike.
            var textAssetZip = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            if (textAssetZip != null)
            {
                json = textAssetZip.text;
            }

            if (!String.IsNullOrEmpty(json))
            {
                settingsEnvelope = JsonConvert.DeserializeObject<ZSettingsEnvelope<TSettings>>(json, _jsonSerializerSettings);
            }

            // Takes the typed field from the subclass envelope; this is the value Get later casts
            // back to TSettings.
            var settingsJsonObject = settingsEnvelope == null ? null : new ZSettingsEnvelope<Object> { key = settingsEnvelope.key, value = settingsEnvelope.value, version = settingsEnvelope.version };
            return settingsJsonObject;
        }

        private String GetFileName(String key)
        {
            return string.Format("{0}.json", key);
        }
    }
}
