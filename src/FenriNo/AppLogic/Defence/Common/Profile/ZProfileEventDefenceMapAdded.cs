/*
 * Profile event recording maps the player received, with the source and a string dictionary of
 * source-specific parameters. Cloning deep-copies the map list and the dictionary.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceMapAdded : ZProfileEvent {
        #region FIELDS
        /// <summary>
        /// Карты, которые получил игрок.
        /// </summary>
        public List<ZDefenceMapBaseSettings> maps;
        /// <summary>
        /// Источник получения карт.
        /// </summary>
        public string initiator;
        /// <summary>
        /// Специфические для кейса параметры источника получения карт.
        /// </summary>
        public Dictionary<string, string> context;
        #endregion
        
        #region CTOR
        /// <summary>
        /// Both collections start empty, so a new event needs no null checks before adding.
        /// </summary>
        public ZProfileEventDefenceMapAdded() {
            maps = new List<ZDefenceMapBaseSettings>();
            context = new Dictionary<string, string>();
        }
        #endregion
        
        #region ZProfileEvent
        protected override void DoCloneMembers(ZProfileEvent toObject) {
            var clone = toObject as ZProfileEventDefenceMapAdded;
            if (clone != null) {
                clone.maps = (maps != null) ? new List<ZDefenceMapBaseSettings>() : null;
                // A null or empty initiator becomes string.Empty in the clone.
                clone.initiator = string.IsNullOrEmpty(initiator) ? string.Empty : string.Copy(initiator);
                clone.context = (context != null) ? new Dictionary<string, string>() : null;
                if (maps != null) {
                    foreach (var map in maps) {
                        // Order and null entries of the map list are kept; each map gets its own
                        // copy.
                        clone.maps.Add(map != null ? map.Clone() as ZDefenceMapBaseSettings : null);
                    }
                }
                if (context != null) {
                    foreach (var item in context) {
                        // Entries with an empty key are dropped and null values become empty, e.g.
                        // {"a": null, "": "x"} clones to {"a": ""}.
                        if (!string.IsNullOrEmpty(item.Key)) {
                            // Keys are unique in the source, so indexer assignment never
                            // overwrites an entry already copied.
                            clone.context[string.Copy(item.Key)] = string.IsNullOrEmpty(item.Value) ? string.Empty : string.Copy(item.Value);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
