/*
 * Defines an abstract, serializable profile event for a time reduction, holding its reason, the
 * time amount, a leftTime span and a gem count. Cloning copies all four fields onto a target of
 * the same type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Time.Common.Profile
{
    [Serializable]
    public abstract class ZProfileEventTimeReduced : ZProfileEvent
    {
        public ZTimeReduceReasonType reason;
        
        public TimeSpan value;
        public TimeSpan leftTime;
        public int gemsValue;
        
        #region Clone

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventTimeReduced another = toObject as ZProfileEventTimeReduced;
            // A null target or one of another type is left untouched, with nothing thrown.
            if (null != another)
            {
                another.reason = reason;
                another.value = value;
                another.leftTime = leftTime;
                another.gemsValue = gemsValue;
            }
        }

        #endregion Clone
    }
}
