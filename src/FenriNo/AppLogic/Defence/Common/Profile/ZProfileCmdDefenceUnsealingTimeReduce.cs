/*
 * Time-reduce command type that adds nothing to its time-reduce base class.
 */
using System;
using FenriNo.AppLogic.Time.Common.Profile;

namespace FenriNo.AppLogic.Defence.Common.Profile
{
    [Serializable]
    public class ZProfileCmdDefenceUnsealingTimeReduce : ZProfileCmdTimeReduce
    {
    }
}
