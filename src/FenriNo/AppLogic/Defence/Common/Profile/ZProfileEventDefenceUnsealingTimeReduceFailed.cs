/*
 * Serializable subclass of the time module's reduce-failed event that adds no fields.
 */
using System;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceUnsealingTimeReduceFailed : ZProfileEventTimeReduceFailed {

}

}
