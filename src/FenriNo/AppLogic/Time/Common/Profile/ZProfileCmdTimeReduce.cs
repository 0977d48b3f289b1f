/*
 * Defines an abstract, serializable profile command that carries a time reduction: a reason (ads
 * or gems), a time amount and a gem count. Its clone hook copies these three fields onto a target
 * command of the same type.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Time.Common.Profile
{
    [Serializable]
    public enum ZTimeReduceReasonType
    {
        Ads,
        Gems
    }

    [Serializable]
    public abstract class ZProfileCmdTimeReduce : ZProfileCmd
    {
        public ZTimeReduceReasonType reason;
        
        public TimeSpan value;
        public int gemsValue;
        
        #region Clone

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            ZProfileCmdTimeReduce another = toObject as ZProfileCmdTimeReduce;
            // The as-cast gives null for a null target or one of another type, so such targets are
            // skipped without throwing.
            if (null != another)
            {
                another.reason = reason;
                another.value = value;
                another.gemsValue = gemsValue;
            }
        }

        #endregion Clone
    }
}
