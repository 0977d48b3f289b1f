/*
 * Serializable profile event that adds no fields to ZProfileEvent, so only its type distinguishes
 * it.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceSpecialDialogShowed : ZProfileEvent {

}

}
