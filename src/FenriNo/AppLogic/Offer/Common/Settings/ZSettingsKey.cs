/*
 * Builds the settings key strings for offer descriptions, node descriptions and node maps from a
 * ZOfferType by lower-casing the enum name; with no argument the type is Undefined.
 */
using System;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Offer.Common.Settings;

namespace FenriNo.AppLogic.Offer.Common.Settings
{
    [ZAttSettingsKeyClass]
    public static class ZSettingsKey
    {
        [ZAttSettingsKeyMethod(typeof(ZOfferSettingsHolder))]
        public static string GetKeyForOfferSettings(object[] args = null)
        {
            ZOfferType offerType = ZOfferType.Undefined;
            // args[0] must be a boxed ZOfferType; any further elements are ignored.
            if (args != null && args.Length > 0)
            {
                // [0] - ZOfferType
                offerType = (ZOfferType)args[0];
            }

            // For example, ZOfferType.TimeLimited gives "timelimited_offers_description", and a
            // missing argument gives "undefined_offers_description".
            return string.Format("{0}_offers_description", offerType.ToString().ToLower());
        }

        [ZAttSettingsKeyMethod(typeof(ZNodeSettingsHolder))]
        public static string GetKeyForOfferNodeSettings(object[] args = null)
        {
            ZOfferType offerType = ZOfferType.Undefined;
            if (args != null && args.Length > 0)
            {
                // [0] - ZOfferType
                offerType = (ZOfferType)args[0];
            }

            return string.Format("{0}_nodes_description", offerType.ToString().ToLower());
        }

        [ZAttSettingsKeyMethod(typeof(ZNodesMapSettings))]
        public static string GetKeyForOfferNodesMap(object[] args = null)
        {
            ZOfferType offerType = ZOfferType.Undefined;
            if (args != null && args.Length > 0)
            {
                // [0] - ZOfferType
                offerType = (ZOfferType)args[0];
            }

            // The same lower-casing applies here, so ZOfferType.OneTime gives "onetime_nodes_map".
            return string.Format("{0}_nodes_map", offerType.ToString().ToLower());
        }
    }
}
