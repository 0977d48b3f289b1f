/*
 * Declares the settings key "tutorial" for ZTutorialSettings through an attribute-marked static
 * lookup, along with the settings class itself, which holds an ordered list of step names.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Settings.Common;
using System;

namespace FenriNo.AppLogic.Tutorial.Common.Settings
{
    [ZAttSettingsKeyClass]
    public static class ZSettingsKey
    {
        /// <summary>
        /// The args parameter is ignored, so every call returns the same key.
        /// </summary>
        [ZAttSettingsKeyMethod(typeof(ZTutorialSettings))]
        public static string GetKeyForTutorial(object[] args = null)
        {
            return "tutorial";
        }
    }
    
    [Serializable]
    public class ZTutorialSettings
    {
        public List<string> steps;

        /// <summary>
        /// Starting with an empty list lets the convertor add steps without a null check.
        /// </summary>
        public ZTutorialSettings()
        {
            steps = new List<string>();
        }
    }
    
}
