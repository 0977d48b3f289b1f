/*
 * Ritual-melting variant of the shared time-reduced event that adds no members.
 */
using System;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileEventRitualMeltingTimeReduced : ZProfileEventTimeReduced 
    {
   
    }
}
