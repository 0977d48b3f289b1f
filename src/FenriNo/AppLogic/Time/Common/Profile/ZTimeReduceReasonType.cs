/*
 * Reasons a timer can be shortened: Ads is value 0 and Gems is value 1.
 */
namespace FenriNo.AppLogic.Time.Common.Profile
{
    using System;

    [Serializable]
    public enum ZTimeReduceReasonType
    {
        Ads,
        Gems
    }
}
