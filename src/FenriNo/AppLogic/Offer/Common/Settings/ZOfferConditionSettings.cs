using System;

namespace FenriNo.AppLogic.Offer.Common.Settings
{
    [Serializable]
    public class ZOfferConditionSettings
    {
        public string id;
        /// <summary>
        /// Stored as one string; splitting on commas is left to whoever evaluates the condition,
        /// e.g. "3,4" means two arguments.
        /// </summary>
        public string args;   // can be separated by "," (comma) for multiple arguments
        public string operation;
        /// <summary>
        /// Parsed as int, so a non-numeric param in configuration fails conversion.
        /// </summary>
        public int param;
    }
}
