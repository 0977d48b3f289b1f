/*
 * Holds one string constant, melting_boost_value, named as a condition argument key.
 */
namespace FenriNo.AppLogic.Offer.Common.Logic
{
    public static class ZConditionArgKey
    {
        public const string meltingBoostValue = "melting_boost_value";
    }
}
