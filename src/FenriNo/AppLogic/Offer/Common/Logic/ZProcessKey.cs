/*
 * Holds three process name strings, melting, chest_unlocking and unsealing, each equal to its
 * field name.
 */
namespace FenriNo.AppLogic.Offer.Common.Logic
{
    public static class ZProcessKey
    {
        public const string melting = "melting";
        public const string chest_unlocking = "chest_unlocking";
        public const string unsealing = "unsealing";
    }
}
