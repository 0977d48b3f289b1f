/*
 * Supplies a tutorial_completeness user property for analytics. UpdateUserProperties recomputes
 * the value into a dictionary, and GetUserProperties returns that same instance, so the value
 * changes only after an update call.
 */
using System.Collections.Generic;
using JalriNor;
using FenriNo.Profile;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using FenriNo;

namespace FenriNo.AppLogic.Tutorial.Client.Analytics
{
    public class ZAnalyticsUserPropertiesProviderTutorial : MonoBehaviour, ZIAnalyticsUserPropertiesProvider
    {
        public void UpdateUserProperties()
        {
            _values["tutorial_completeness"] = GetTutorialCompleteness();
        }

        public Dictionary<string, object> GetUserProperties()
        {
            return _values;
        }

        private string GetTutorialCompleteness()
        {
            string result = "";

            if (ZNewGlob<ZProfileManager>.instance.isInited)
            {
                // Yields "completed" or the current step index as text, such as "4". It stays an
                // empty string while the profile is not yet initialised.
                result = ZNewGlob<ZTutorialManager>.instance.isCompleted ? "completed" : ZNewGlob<ZTutorialManager>.instance.currentStepIndex.ToString();
            }
            
            return result;
        }

        private Dictionary<string, object> _values = new Dictionary<string, object>();
    }
}
