using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Analytics.Common.Profile
{
    /// <summary>
    /// Event sent in response to user activation as analytics subject.
    /// </summary>
    [Serializable]
    public class ZProfileEventAnalyticsUserActivated : ZProfileEvent
    {
    }
}
