/*
 * String constants naming where earned power-ups come from.
 */
namespace FenriNo.AppLogic.Consumables.Common.Settings
{
    public class ZConsumablesPowerUpSource
    {
        public const string buyForGems = "buy_for_gems";
        public const string gameplay = "gameplay";
    }
}
