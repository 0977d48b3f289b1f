/*
 * Shared registry that routes settings lookups to a repository chosen by settings type. Each type
 * gets its repository once through SetRepository. The Get and TryGet helpers find the repository
 * for TSettings and query it with the given key, or with the default key from
 * ZSettingsKey.For<TSettings>(). Reset clears all registrations so types can be registered again.
 */
using System;
using System.Collections.Generic;
using JalriNor;

namespace FenriNo.Settings.Store
{
    public class ZSettingsManager
    {
        private static ZSettingsManager _instance;
        private Dictionary<Type, ZISettingsRepository> _repositories;

        /// <summary>
        /// The static constructor creates the single instance before first use, and nothing clears
        /// it, so instance is never null.
        /// </summary>
        static ZSettingsManager()
        {
            _instance = new ZSettingsManager();
        }

        private ZSettingsManager()
        {
            _repositories = new Dictionary<Type, ZISettingsRepository>();
        }

        public static ZSettingsManager instance { get { return _instance; } }

        public void Reset()
        {
            _repositories.Clear();
        }

        public void SetRepository<TSettings>(ZISettingsRepository repository) where TSettings : class
        {
            var settingsType = typeof(TSettings);
            this.SetRepository(settingsType, repository);
        }

        /// <summary>
        /// Lookup is by exact Type, so a repository registered for a base type does not serve
        /// derived types. Registering a type twice throws ArgumentException naming the repository
        /// already present.
        /// </summary>
        public void SetRepository(Type settingsType, ZISettingsRepository repository)
        {
            if (!_repositories.ContainsKey(settingsType))
            {
                _repositories[settingsType] = repository;
            }
            else
            {
                throw new ArgumentException(string.Format("Settings manager already has the repository {0} for settings {1}", _repositories[settingsType].GetType().FullName, settingsType));
            }
        }

        public ZISettingsRepository GetRepository<TSettings>() where TSettings : class
        {
            var settingsType = typeof(TSettings);
            return GetRepository(settingsType);
        }

        /// <summary>
        /// Throws ArgumentException for an unregistered type instead of returning null, so every
        /// Get and TryGet helper also throws in that case.
        /// </summary>
        public ZISettingsRepository GetRepository(Type settingsType)
        {
            ZISettingsRepository result = null;
            if (!_repositories.ContainsKey(settingsType))
            {
                throw new ArgumentException(string.Format("Settings manager has no repository for settings {0}", settingsType));
            }

            result = _repositories[settingsType];

            return result;
        }

        /// <summary>
        /// Returns false only when the repository reports a miss; a missing repository throws from
        /// GetRepository.
        /// </summary>
        public Boolean TryGetSettings<TSettings>(String key, out TSettings settings) where TSettings : class
        {
            var repository = this.GetRepository<TSettings>();

            return repository.TryGet<TSettings>(key, out settings);
        }

        public Boolean TryGetSettings<TSettings>(out TSettings settings) where TSettings : class
        {
            var repository = this.GetRepository<TSettings>();
            return repository.TryGet<TSettings>(ZSettingsKey.For<TSettings>(), out settings);
        }

        public TSettings GetSettings<TSettings>(String key) where TSettings : class
        {
            var repository = this.GetRepository<TSettings>();

            return repository.Get<TSettings>(key);
        }

        public TSettings GetSettings<TSettings>() where TSettings : class
        {
            var repository = this.GetRepository<TSettings>();
            return repository.Get<TSettings>(ZSettingsKey.For<TSettings>());
        }
    }
}
