/*
 * Failed unsealing time-reduction event, adding nothing to the inherited base event.
 */
using System;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceUnsealingTimeReduceFailed : ZProfileEventTimeReduceFailed {

    }
}
