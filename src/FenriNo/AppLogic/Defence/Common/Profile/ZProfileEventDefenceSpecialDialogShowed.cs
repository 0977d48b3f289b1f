/*
 * Marker profile event with no data of its own beyond its base.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {
    [Serializable]
    public class ZProfileEventDefenceSpecialDialogShowed : ZProfileEvent {
    }
}
