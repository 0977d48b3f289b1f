/*
 * Ritual-melting variant of the shared time-reduce command that adds no members of its own.
 */
using System;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileCmdRitualMeltingTimeReduce : ZProfileCmdTimeReduce
    {
    }
}
