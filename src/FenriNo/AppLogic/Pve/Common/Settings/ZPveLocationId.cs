/*
 * String ids of the five PVE locations, used as keys for skin lookup and as the default current
 * location.
 */
namespace FenriNo.AppLogic.Pve.Common.Settings
{
    public class ZPveLocationId
    {
        public const string garden  = "garden";
        public const string castle  = "castle";
        public const string lab     = "lab";
        public const string jail    = "jail";
        public const string forge   = "forge";
    }
}
