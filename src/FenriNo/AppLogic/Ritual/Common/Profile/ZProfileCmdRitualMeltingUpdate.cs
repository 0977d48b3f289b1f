/*
 * Command with no members of its own, so its cloning is left entirely to the ZProfileCmd base.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Ritual.Common.Profile
{
    [System.Serializable]
    public class ZProfileCmdRitualMeltingUpdate : ZProfileCmd
    {

    }
}
