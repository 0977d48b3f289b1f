/*
 * Supplies the player's current level as the "user_level" analytics user property, read from
 * ZProgressManager. UpdateUserProperties must run before GetUserProperties for the value to be
 * present and current.
 */
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Skeleton;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Progress.Client.Analytics
{
    public class ZAnalyticsUserPropertiesProviderProgress : MonoBehaviour, ZIAnalyticsUserPropertiesProvider
    {
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public void UpdateUserProperties()
        {
            _values["user_level"] = ZNewGlob<ZProgressManager>.instance.currentLevel;
        }

        public Dictionary<string, object> GetUserProperties()
        {
            return _values;
        }
    }
}
