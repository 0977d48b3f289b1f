/*
 * Holds two bus tag strings, gameplay and appLogic.
 */
namespace FenriNo.Common.Messaging
{
    public static class ZBusTag
    {
        public const string gameplay = "gameplay";
        public const string appLogic = "appLogic";
    }
}
