/*
 * String constant naming gameplay as a power-up spending destination.
 */
namespace FenriNo.AppLogic.Consumables.Common.Settings
{
    public class ZConsumablesPowerUpDestination
    {
        public const string gameplay = "gameplay";
    }
}
