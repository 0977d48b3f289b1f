/*
 * Power-up kinds; implicit values are Hammer 0, Blizzard 1.
 */
namespace FenriNo.AppLogic.Consumables.Common.Settings {

    public enum ZGpPowerUpType : int {
        Hammer,
        Blizzard,
    }

}
