/*
 * Converts a power-up name in any letter case to ZGpPowerUpType. It lowercases the name,
 * capitalizes the first letter, and parses the enum by name.
 */
using System.Text;

namespace FenriNo.AppLogic.Consumables.Common.Settings.Ext
{
    public static class ZStringExt
    {
        public static ZGpPowerUpType ToPowerUpType(this string powerUpTypeStr)
        {
            powerUpTypeStr = powerUpTypeStr.ToLowerInvariant();
            // An empty string throws here, and a null string throws on ToLowerInvariant above.
            char firstSymbol = char.ToUpperInvariant(powerUpTypeStr[0]);
            powerUpTypeStr = powerUpTypeStr.Remove(0, 1);
            StringBuilder sb = new StringBuilder();
            sb.Append(firstSymbol);
            sb.Append(powerUpTypeStr);
            powerUpTypeStr = sb.ToString();

            // Enum.Parse is case-sensitive here, so an input such as "ABC" becomes "Abc" and must
            // match a member spelled that way, or the call throws.
            return (ZGpPowerUpType)System.Enum.Parse(typeof(ZGpPowerUpType), powerUpTypeStr);
        }
    }
}
