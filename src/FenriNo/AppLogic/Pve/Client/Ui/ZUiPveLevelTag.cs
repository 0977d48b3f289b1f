/*
 * Holds a single PvE level tag string, normal.
 */
namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public static class ZUiPveLevelTag
    {
        public const string normal = "normal";
    }
}
